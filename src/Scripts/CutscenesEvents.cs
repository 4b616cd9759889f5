/*
 * Scripts the cutscenes for individual levels. Each level has a start method, mostly a coroutine
 * advanced once per frame, and often a matching _Reset that returns the scene objects it touches
 * to their starting look. Start methods usually activate this object, set
 * Cutscenes.instance.IsPlaying while running and clear it at the end. Later steps are chained
 * through nested StartCoroutine_Auto calls, waypoint AerinListener or WorkerListener callbacks,
 * and small public steps such as L01_mortess_come. The fields aerin, activeWorker and smokes carry
 * state between steps, so L01 must fill smokes before L01_AnimSmoke or L01_mortess_go_away use it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = System.Array;

[Serializable]
public class CutscenesEvents : UnityEngine.MonoBehaviour
{
	
	/// <summary>
	/// Aerin unit, taken from UnitsController when L01, L02_worker_come or L09 runs. The reset
	/// methods test it with Unity's bool conversion, so they skip it when no cutscene has set it
	/// yet.
	/// </summary>
	private Aerin aerin;

	/// <summary>
	/// Worker taken over by the L02 or L09 cutscene. L02_End reads it to send the worker back, so
	/// L02_worker_come must have run first.
	/// </summary>
	private Worker activeWorker;

	/// <summary>
	/// Sprite collection the L01 smoke sprites are drawn from. It must contain sprites named star
	/// and cloud2.
	/// </summary>
	public tk2dSpriteCollectionData smokeCollection;

	/// <summary>
	/// Number of smoke sprites L01 creates. Zero leaves smokes empty, and every smoke loop then
	/// does nothing.
	/// </summary>
	public int smokeCount;

	public int tiledRadius;

	/// <summary>
	/// Smoke sprites built by L01, indexed 0..smokeCount-1. Indices divisible by 3 are white stars
	/// and the others are colour-cycling clouds. Once the sprites are destroyed, their entries stay
	/// in the array and test false.
	/// </summary>
	private tk2dSprite[] smokes;

	public CutscenesEvents()
	{
	}

	/// <summary>
	/// Undoes L01. It returns Aerin's parent to z -65 (L01 pushes it to -165), hides both highlight
	/// objects, makes the mortess meshes opaque again, makes the back panel transparent, removes
	/// the generated smoke sprites and finally deactivates this object.
	/// </summary>
	public virtual void L01_Reset()
	{
		if ((bool)aerin)
		{
			aerin.CurrentState = Aerin.UnitState.Wait;
			int original = -65;
			// Vector3 is a struct, so the position is copied, edited and written back. The same
			// copy-edit-assign pattern is used for every colour, position and angle change in this
			// class.
			UnityEngine.Vector3 position = aerin.transform.parent.localPosition;
			float num = position.z = original;
			aerin.transform.parent.localPosition = position;
		}
		transform.FindChild("hl1").active = false;
		transform.FindChild("hl2").active = false;
		UnityEngine.Transform transform3 = this.transform.FindChild("mortess/ModelHolder/mortess");
		// Passing true includes inactive children, so meshes under disabled objects are restored
		// as well.
		UnityEngine.Component[] componentsInChildren = transform3.transform.GetComponentsInChildren(typeof(UnityEngine.SkinnedMeshRenderer), true);
		if (((Array)componentsInChildren).Length > 0)
		{
			int num2 = 0;
			UnityEngine.Component[] array = componentsInChildren;
			int length = ((Array)array).Length;
			while (num2 < length)
			{
				int original2 = 1;
				// Reading .material gives each renderer its own material instance. Setting alpha 1
				// here undoes the fade that L01_mortess_go_away and L01_AnimSmoke work on through
				// those same instances.
				UnityEngine.Color color = ((UnityEngine.SkinnedMeshRenderer)array[num2]).material.color;
				float num3 = color.a = original2;
				((UnityEngine.SkinnedMeshRenderer)array[num2]).material.color = color;
				num2++;
			}
		}
		tk2dSlicedSprite tK2dSlicedSprite = (tk2dSlicedSprite)this.transform.FindChild("back").GetComponent(typeof(tk2dSlicedSprite));
		int original3 = 0;
		UnityEngine.Color color2 = tK2dSlicedSprite.color;
		float num4 = color2.a = original3;
		tK2dSlicedSprite.color = color2;
		UnityEngine.Transform transform4 = this.transform.FindChild("smoke");
		int num5 = 0;
		// Every tk2dSprite under smoke, including inactive ones, is destroyed. This removes the
		// sprites L01 created there.
		UnityEngine.Component[] componentsInChildren2 = transform4.GetComponentsInChildren(typeof(tk2dSprite), true);
		for (int num6 = ((Array)componentsInChildren2).Length; num5 < num6; num5++)
		{
			UnityEngine.Object.Destroy(((tk2dSprite)componentsInChildren2[num5]).gameObject);
		}
		int num7 = 0;
		// Tiled sprites under smoke are kept and only made fully transparent.
		UnityEngine.Component[] componentsInChildren3 = transform4.GetComponentsInChildren(typeof(tk2dTiledSprite), true);
		for (int num8 = ((Array)componentsInChildren3).Length; num7 < num8; num7++)
		{
			int original4 = 0;
			UnityEngine.Color color3 = ((tk2dTiledSprite)((tk2dTiledSprite)componentsInChildren3[num7])).color;
			float num9 = color3.a = original4;
			((tk2dTiledSprite)((tk2dTiledSprite)componentsInChildren3[num7])).color = color3;
		}
		// Deactivating this object last hides all the children touched above. It also stops any
		// coroutine still running on this component.
		transform.active = false;
	}

	/// <summary>
	/// Level 1 opening. It swaps the level music for music_deadland and builds the smoke sprites,
	/// then fades them in for about 2.9 seconds. After that it sends Aerin toward the main building
	/// and hands the smoke over to L01_AnimSmoke.
	/// </summary>
	public virtual IEnumerator L01()
	{
		bgMusic.inst.stop(LevelController.instance.musicSound);
		bgMusic.inst.play("music_deadland");
		// Polls once per frame until the track reports loaded. The two extra yields below then
		// give two more frames before the visuals start.
		while (!bgMusic.inst.isLoaded("music_deadland"))
		{
			yield return null;
		}
		yield return null;
		yield return null;
		UnityEngine.Transform transform = this.transform.FindChild("smoke");
		// Recreated on every run, so sprites from an earlier run are no longer referenced here.
		smokes = new tk2dSprite[smokeCount];
		int num = 0;
		while (num < smokeCount)
		{
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject("*");
			gameObject.transform.parent = transform;
			smokes[num] = (tk2dSprite)gameObject.AddComponent(typeof(tk2dSprite));
			// Every third index becomes a star and the rest become clouds. With smokeCount 7,
			// stars sit at 0, 3 and 6 and there are four clouds.
			string spriteName = ((num % 3 != 0) ? "cloud2" : "star");
			((tk2dBaseSprite)smokes[num]).SetSprite(smokeCollection, spriteName);
			((tk2dBaseSprite)smokes[num]).color = (UnityEngine.Color32)new UnityEngine.Color32((byte)255, (byte)255, (byte)255, (byte)0);
			// Integer Random.Range excludes its maximum, so x lands in -680..679 and y in
			// -390..389. Stars get z -1 and clouds z 0, which puts them at different depths. Alpha
			// was set to 0 just above, so nothing shows until the fade starts.
			gameObject.transform.localPosition = new UnityEngine.Vector3((float)UnityEngine.Random.Range(-680, 680), (float)UnityEngine.Random.Range(-390, 390), (float)((num % 3 != 0) ? 0 : (-1)));
			num++;
		}
		this.transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		// Starts the mortess entrance clip, which plays while the fade loop below runs.
		animation.Play("L01_mortess_come");
		float smokeTimer = 0f;
		tk2dSlicedSprite back = (tk2dSlicedSprite)this.transform.FindChild("back").GetComponent(typeof(tk2dSlicedSprite));
		UnityEngine.Component[] tiled = transform.GetComponentsInChildren(typeof(tk2dTiledSprite), true);
		float amax = 0.75f;
		UnityEngine.Color color = default(UnityEngine.Color);
		// smokeTimer grows by deltaTime * 0.35, so the fade-in takes about 1 / 0.35 ≈ 2.86
		// seconds.
		while (smokeTimer < 1f)
		{
			smokeTimer += UnityEngine.Time.deltaTime * 0.35f;
			int num2 = 0;
			while (num2 < smokeCount)
			{
				if (num2 % 3 != 0)
				{
					// Each channel is 0.5 + 0.5·sin, so it stays within 0..1. The phase offset of
					// index·10 radians and the channel speeds 1, 2 and 3 keep neighbouring clouds
					// and channels out of step.
					color.r = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)(num2 + 0) * 10f) * 0.5f;
					color.g = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 2 + (float)(num2 + 2) * 10f) * 0.5f;
					color.b = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 3 + (float)(num2 + 4) * 10f) * 0.5f;
					// Cloud alpha is a base of amax/2 plus a wobble of (amax-0.2)/2, both scaled
					// by smokeTimer. At smokeTimer 1 it is 0.375 ± 0.275, so between 0.1 and 0.65.
					// At smokeTimer 0 it is exactly 0.
					color.a = UnityEngine.Mathf.Lerp(0 / 2f, amax / 2f, smokeTimer)
						+ UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + num2 * 10) * UnityEngine.Mathf.Lerp(0, (amax - 0.2f) / 2f, smokeTimer);
				}
				else
				{
					// Stars stay white. At smokeTimer 1 their alpha is 0.5 ± 0.5, so they blink
					// fully in and out.
					color.r = 1;
					color.g = 1;
					color.b = 1;
					color.a = UnityEngine.Mathf.Lerp(0, 0.5f, smokeTimer)
						+ UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)num2 * 10f) * UnityEngine.Mathf.Lerp(0, 0.5f, smokeTimer);
				}
				((tk2dBaseSprite)smokes[num2]).color = new UnityEngine.Color(color.r, color.g, color.b, color.a);
				// Pulsing scale uses the same sine phase as the alpha wobble. Clouds swing 1 ± 0.3
				// (0.7..1.3) and stars 0.8 ± 0.2 (0.6..1.0).
				float num3 = ((num2 % 3 != 0) ? 1f : 0.8f) + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)(num2) * 10f) * (float)((num2 % 3 != 0) ? 0.3 : 0.2);
				((tk2dBaseSprite)smokes[num2]).scale = new UnityEngine.Vector3(num3, num3, 1);
				num2++;
			}
			num2 = 0;
			yield return null;
		}
		// Aerin is fetched only after the fade and moved to z -165. L01_End and L01_Reset later
		// put her back at -65.
		aerin = UnitsController.instance.MyAerin;
		int original = -165;
		UnityEngine.Vector3 position = aerin.transform.parent.localPosition;
		float num4 = position.z = original;
		aerin.transform.parent.localPosition = position;
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		// The target is the first neighbour of the main building's connected point, so that point
		// must have at least one link.
		WayPoint wayPoint = ((Building)mainBuilding).ConnectedPoint.ConnectedWayPoints[0];
		// Both coroutines run on this component, so deactivating this object also stops them.
		StartCoroutine_Auto(aerin.Run2(wayPoint));
		// From here the smoke keeps animating at full strength until the mortess fades out.
		StartCoroutine_Auto(L01_AnimSmoke());
	}

	/// <summary>
	/// Rotates, pulses and colour-cycles the smoke every frame, using the values the L01 fade
	/// reaches at its end. It runs until the first mortess mesh is fully transparent or a smoke
	/// sprite has been destroyed. L01_mortess_go_away brings about both conditions.
	/// </summary>
	public virtual IEnumerator L01_AnimSmoke()
	{
		UnityEngine.Component[] skms = this.transform.FindChild("mortess/ModelHolder/mortess").GetComponentsInChildren(typeof(UnityEngine.SkinnedMeshRenderer));
		// Only the first renderer's material is watched, and its alpha is read again at the top of
		// each outer pass.
		UnityEngine.Material skmm = (skms[0] as UnityEngine.SkinnedMeshRenderer).material;
		UnityEngine.Transform smoke = this.transform.FindChild("smoke");
		UnityEngine.Component[] tiled = smoke.GetComponentsInChildren(typeof(tk2dTiledSprite), true);
		UnityEngine.Color color = default(UnityEngine.Color);
		float amax = 0.75f;
		while (skmm.color.a > 0)
		{
			int num = 0;
			while (num < smokeCount)
			{
				// A destroyed sprite compares false, so the coroutine stops as soon as the smoke
				// has been removed instead of touching it.
				if (!smokes[num])
				{
					yield break;
				}
				UnityEngine.Transform transform = ((tk2dBaseSprite)smokes[num]).transform;
				// Odd indices add 10 degrees per second to their z angle and even ones subtract
				// 10, so neighbouring sprites turn in opposite directions.
				float original = transform.eulerAngles.z + UnityEngine.Time.deltaTime * 10f * (float)((num % 2 != 0) ? 1 : (-1));
				UnityEngine.Vector3 euler = transform.eulerAngles;
				euler.z = original;
				transform.eulerAngles = euler;
				float num2 = ((num % 3 != 0) ? 1f : 0.8f) + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)num * 10f) * (float)((num % 3 != 0) ? 0.3 : 0.2);
				((tk2dBaseSprite)smokes[num]).scale = new UnityEngine.Vector3(num2, num2, 1);
				if (num % 3 != 0)
				{
					color.r = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)(num + 0) * 10f) * 0.5f;
					color.g = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 2 + (float)(num + 2) * 10f) * 0.5f;
					color.b = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 3 + (float)(num + 4) * 10f) * 0.5f;
					// These match the values the L01 fade reaches at smokeTimer 1: clouds 0.375 ±
					// 0.275 and stars 0.5 ± 0.5. The handover from L01 therefore shows no jump.
					color.a = amax / 2f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + num * 10) * ((amax - 0.2f) / 2f);
				}
				else
				{
					color.r = 1;
					color.g = 1;
					color.b = 1;
					color.a = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)num * 10f) * 0.5f;
				}
				((tk2dBaseSprite)smokes[num]).color = new UnityEngine.Color(color.r, color.g, color.b, color.a);
				num++;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Shows the L01_start_cinema dialogue and turns on the first highlight object.
	/// </summary>
	public virtual void L01_mortess_come()
	{
		Dialogue.instance.Show("L01_start_cinema");
		transform.FindChild("hl1").active = true;
	}

	/// <summary>
	/// Swaps the first highlight for the second.
	/// </summary>
	public virtual void L01_mortess_speech_end()
	{
		transform.FindChild("hl1").active = false;
		transform.FindChild("hl2").active = true;
	}

	/// <summary>
	/// Runs at the end of L01_mortess_go_away. It turns Aerin around, shows her reply and keeps the
	/// second highlight on. It needs aerin, which L01 sets.
	/// </summary>
	public virtual void L01_mortess_away()
	{
		StartCoroutine_Auto(L01_aerin_rotate());
		Dialogue.instance.Show("L01_aerin_answer2");
		transform.FindChild("hl2").active = true;
	}

	/// <summary>
	/// Turns Aerin's model from its current y angle to 175 degrees over about one second. Lerp
	/// clamps its factor, so the final frame lands exactly on 175. The sweep follows the numbers,
	/// so starting from 350 it goes down through 180 rather than taking the short way.
	/// </summary>
	public virtual IEnumerator L01_aerin_rotate()
	{
		float rotateTimer = 0f;
		UnityEngine.Transform model = aerin.transform.FindChild("ModelHolder");
		float from = model.localEulerAngles.y;
		int to = 175;
		while (rotateTimer < 1f)
		{
			rotateTimer += UnityEngine.Time.deltaTime;
			model.localEulerAngles = new UnityEngine.Vector3(0, (float)UnityEngine.Mathf.Lerp(from, to, rotateTimer), 0);
			yield return null;
		}
	}

	/// <summary>
	/// Runs two fades in sequence. First the mortess meshes go from opaque to transparent over
	/// about 2.86 seconds while her attack clip, particles and spell sound play. Then the smoke
	/// fades out over about one second and its sprites are destroyed. Finally Aerin's reply starts
	/// and the level music replaces music_deadland.
	/// </summary>
	public virtual IEnumerator L01_mortess_go_away()
	{
		transform.FindChild("hl2").active = false;
		UnityEngine.Transform mort = this.transform.FindChild("mortess/ModelHolder/mortess");
		mort.animation.Play("attack");
		this.transform.FindChild("mortess/ModelHolder/mortessa_away_particles").particleSystem.Play();
		bgMusic.inst.playforce("mortessaspell");
		float tmr = 0f;
		UnityEngine.Component[] skms = mort.transform.GetComponentsInChildren(typeof(UnityEngine.SkinnedMeshRenderer));
		while (tmr < 1f)
		{
			tmr += UnityEngine.Time.deltaTime * 0.35f;
			if (((Array)skms).Length > 0)
			{
				int num = 0;
				UnityEngine.Component[] array = skms;
				int length = ((Array)array).Length;
				while (num < length)
				{
					// Clamping keeps the alpha within 0..1 when tmr passes 1 on the last frame.
					// Reaching 0 is one of the two conditions that end L01_AnimSmoke.
					float original = UnityEngine.Mathf.Clamp(1 - tmr, 0, 1);
					UnityEngine.Color color = ((UnityEngine.SkinnedMeshRenderer)array[num]).material.color;
					float num2 = color.a = original;
					((UnityEngine.SkinnedMeshRenderer)array[num]).material.color = color;
					num++;
				}
			}
			yield return null;
		}
		// The extra frame gives L01_AnimSmoke a chance to see the zero alpha and stop before this
		// loop starts writing the same sprites.
		yield return null;
		tk2dSlicedSprite back = (tk2dSlicedSprite)this.transform.FindChild("back").GetComponent(typeof(tk2dSlicedSprite));
		UnityEngine.Transform smoke = this.transform.FindChild("smoke");
		UnityEngine.Component[] tiled = smoke.GetComponentsInChildren(typeof(tk2dTiledSprite), true);
		float amax = 0.75f;
		UnityEngine.Color color2 = default(UnityEngine.Color);
		tmr = 0f;
		int num3;
		while (tmr < 1f)
		{
			// The fade-out uses plain deltaTime, so it lasts about one second. Its alpha formulas
			// are the L01 fade-in ones with the Lerp ends swapped, going from 0.375 ± 0.275 and
			// 0.5 ± 0.5 down to 0.
			tmr += UnityEngine.Time.deltaTime;
			num3 = 0;
			while (num3 < smokeCount)
			{
				if (num3 % 3 != 0)
				{
					color2.r = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)(num3 + 0) * 10f) * 0.5f;
					color2.g = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 2 + (float)(num3 + 2) * 10f) * 0.5f;
					color2.b = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 3 + (float)(num3 + 4) * 10f) * 0.5f;
					color2.a = UnityEngine.Mathf.Lerp(amax / 2f, 0 / 2f, tmr)
						+ UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + num3 * 10) * UnityEngine.Mathf.Lerp((amax - 0.2f) / 2f, 0, tmr);
				}
				else
				{
					color2.r = 1;
					color2.g = 1;
					color2.b = 1;
					color2.a = UnityEngine.Mathf.Lerp(0.5f, 0, tmr)
						+ UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)num3 * 10f) * UnityEngine.Mathf.Lerp(0.5f, 0, tmr);
				}
				((tk2dBaseSprite)smokes[num3]).color = new UnityEngine.Color(color2.r, color2.g, color2.b, color2.a);
				float num4 = ((num3 % 3 != 0) ? 1f : 0.8f) + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 1 + (float)num3 * 10f) * (float)((num3 % 3 != 0) ? 0.3 : 0.2);
				((tk2dBaseSprite)smokes[num3]).scale = new UnityEngine.Vector3(num4, num4, 1);
				num3++;
			}
			num3 = 0;
			yield return null;
		}
		// Destroying the sprites makes their smokes entries test false. This also ends
		// L01_AnimSmoke if it is still running.
		num3 = 0;
		for (; num3 < smokeCount; num3++)
		{
			UnityEngine.Object.Destroy(((tk2dBaseSprite)smokes[num3]).gameObject);
		}
		L01_mortess_away();
		bgMusic.inst.stop("music_deadland");
		bgMusic.inst.play(LevelController.instance.musicSound);
	}

	/// <summary>
	/// Sends Aerin to the main building's own connected point and starts L01_End while she runs.
	/// </summary>
	public virtual void L01_aerin_go_inside()
	{
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		WayPoint connectedPoint = ((Building)mainBuilding).ConnectedPoint;
		StartCoroutine_Auto(aerin.Run2(connectedPoint));
		StartCoroutine_Auto(L01_End());
	}

	/// <summary>
	/// Hides the second highlight at once. After two seconds it returns Aerin to z -65, deactivates
	/// this object and clears IsPlaying.
	/// </summary>
	public virtual IEnumerator L01_End()
	{
		transform.FindChild("hl2").active = false;
		yield return new UnityEngine.WaitForSeconds(2f);
		int original = -65;
		UnityEngine.Vector3 position = aerin.transform.parent.localPosition;
		float num = position.z = original;
		aerin.transform.parent.localPosition = position;
		transform.active = false;
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Puts Aerin in the Wait state if she was taken by a cutscene, then hides this object.
	/// </summary>
	public virtual void L02_Reset()
	{
		if ((bool)aerin)
		{
			aerin.CurrentState = Aerin.UnitState.Wait;
		}
		transform.active = false;
	}

	/// <summary>
	/// Finds the waypoint two steps out from the main building. If any building's type is exactly
	/// BlockerBigCrystall, that waypoint will call L02_worker_come when a worker reaches it.
	/// </summary>
	public virtual void L02()
	{
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		WayPoint wayPoint = ((Building)mainBuilding).ConnectedPoint.ConnectedWayPoints[0];
		// Picks the neighbour of wayPoint that is not the main building's point. If wayPoint links
		// to [mainPoint, X] or to [X, mainPoint], the result is X either way. In the first case
		// wayPoint needs at least two links.
		WayPoint wayPoint2 = ((wayPoint.ConnectedWayPoints[0] == ((Building)mainBuilding).ConnectedPoint) ? wayPoint.ConnectedWayPoints[1] : wayPoint.ConnectedWayPoints[0]);
		Building[] buildings = BuildingsController.instance.Buildings;
		int i = 0;
		for (int length = ((Array)buildings).Length; i < length; i++)
		{
			// Exact type comparison, so subclasses of BlockerBigCrystall do not match. Several
			// matches simply set the same listener again.
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityRuntimeServices.GetTypeOf(buildings[i]), typeof(BlockerBigCrystall)))
			{
				wayPoint2.WorkerListener = L02_worker_come;
			}
		}
	}

	/// <summary>
	/// Listener callback. It starts the cutscene, runs Aerin to the first waypoint out from the
	/// main building, and remembers the arriving worker, who speaks while the L02_worker dialogue
	/// shows.
	/// </summary>
	public virtual void L02_worker_come(Worker worker)
	{
		transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		aerin = UnitsController.instance.MyAerin;
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		WayPoint wayPoint = ((Building)mainBuilding).ConnectedPoint.ConnectedWayPoints[0];
		WayPoint wayPoint2 = ((wayPoint.ConnectedWayPoints[0] == ((Building)mainBuilding).ConnectedPoint) ? wayPoint.ConnectedWayPoints[1] : wayPoint.ConnectedWayPoints[0]);
		// Clearing the listener, found again by the same lookup as in L02, makes this callback
		// fire only once.
		wayPoint2.WorkerListener = null;
		StartCoroutine_Auto(aerin.Run2(wayPoint));
		activeWorker = worker;
		activeWorker.SpeakAnim();
		Dialogue.instance.Show("L02_worker");
	}

	/// <summary>
	/// Sends Aerin into the main building's connected point and starts L02_End while she runs.
	/// </summary>
	public virtual void L02_aerin_go_inside()
	{
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		WayPoint connectedPoint = ((Building)mainBuilding).ConnectedPoint;
		StartCoroutine_Auto(aerin.Run2(connectedPoint));
		StartCoroutine_Auto(L02_End());
	}

	/// <summary>
	/// After one second it sends the remembered worker back with its item, hides this object and
	/// clears IsPlaying.
	/// </summary>
	public virtual IEnumerator L02_End()
	{
		yield return new UnityEngine.WaitForSeconds(1f);
		activeWorker.CurrentState = Worker.UnitState.GoBackWithItem;
		transform.active = false;
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Level 9 arrival. Aerin and the first worker stand on the neutral ship, which is shifted 250
	/// units left. Once the game is running and unpaused, the ship slides back into place, and then
	/// both units walk to the main building.
	/// </summary>
	public virtual IEnumerator L09()
	{
		transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		NeutralShip nship = (NeutralShip)LevelController.instance.GetComponentInChildren(typeof(NeutralShip));
		WayPoint cp = nship.ConnectedPoint;
		WayPoint point1ClosestToAerin = null;
		WayPoint point2ClosestToAerin = null;
		// Collects the first two neighbours of the ship point that have exactly one link. The
		// first goes to Aerin and the second to the worker. Elements that are not WayPoint are
		// coerced through the Boo runtime first.
		IEnumerator enumerator = cp.ConnectedWayPoints.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is WayPoint))
			{
				current = RuntimeServices.Coerce(current, typeof(WayPoint));
			}
			WayPoint point = (WayPoint)current;
			if (((Array)point.ConnectedWayPoints).Length == 1)
			{
				if (!point1ClosestToAerin)
				{
					point1ClosestToAerin = point;
				}
				else if (!point2ClosestToAerin)
				{
					point2ClosestToAerin = point;
				}
			}
		}
		((nship.transform.FindChild("Worked/bridge") as UnityEngine.Transform) as UnityEngine.Component).active = false;
		((nship.transform.FindChild("_colliders") as UnityEngine.Transform) as UnityEngine.Component).active = false;
		aerin = UnitsController.instance.MyAerin;
		// Takes Workers[0], so at least one worker must exist.
		activeWorker = UnitsController.instance.Workers[0];
		// Aerin's current parent is saved so both units can be returned to it after the ride.
		UnityEngine.Transform parent = aerin.transform.parent;
		yield return null;
		// Parenting both units to the ship makes them move with it during the slide.
		aerin.transform.parent = nship.transform;
		activeWorker.transform.parent = nship.transform;
		aerin.currentPosition = point1ClosestToAerin;
		activeWorker.currentPosition = point2ClosestToAerin;
		// Only x and y are copied from the waypoints, so each unit keeps its own z.
		float original = point1ClosestToAerin.transform.position.x;
		UnityEngine.Vector3 position2 = aerin.transform.position;
		float num = position2.x = original;
		aerin.transform.position = position2;
		float original2 = point1ClosestToAerin.transform.position.y;
		UnityEngine.Vector3 position3 = aerin.transform.position;
		float num2 = position3.y = original2;
		aerin.transform.position = position3;
		float original3 = point2ClosestToAerin.transform.position.x;
		UnityEngine.Vector3 position4 = activeWorker.transform.position;
		float num3 = position4.x = original3;
		activeWorker.transform.position = position4;
		float original4 = point2ClosestToAerin.transform.position.y;
		UnityEngine.Vector3 position5 = activeWorker.transform.position;
		float num4 = position5.y = original4;
		activeWorker.transform.position = position5;
		aerin.transform.FindChild("ModelHolder").localEulerAngles = new UnityEngine.Vector3(0, 50, 0);
		activeWorker.transform.FindChild("ModelHolder").localEulerAngles = new UnityEngine.Vector3(0, 150, 0);
		aerin.CurrentState = Aerin.UnitState.Idle;
		activeWorker.CurrentState = Worker.UnitState.Idle;
		// num5 keeps the ship point's original x. The point moves 250 units left now and slides
		// back later. For example, an x of 100 starts the slide at -150 and ends it at 100.
		float num5 = cp.transform.localPosition.x;
		float original5 = cp.transform.localPosition.x - 250f;
		UnityEngine.Vector3 localPosition = cp.transform.localPosition;
		float num6 = localPosition.x = original5;
		cp.transform.localPosition = localPosition;
		cp.RepositionConnected();
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		WayPoint destinationWayPoint = ((Building)mainBuilding).ConnectedPoint.ConnectedWayPoints[0];
		yield return null;
		// Waits frame by frame. It leaves without the ride if iUI reports the game is no longer in
		// progress, and starts the ride on the first unpaused frame.
		while (true)
		{
			if (!iUI.instance.InGame())
			{
				break;
			}
			if (!iUI.instance.IsPaused())
			{
				transform.active = true;
				Cutscenes.instance.IsPlaying = true;
				float shipTimer = 0f;
				while (shipTimer < 1f)
				{
					// A rate of 0.25 per second gives a four-second slide. SmoothStep eases it in
					// and out, and because its factor is clamped the point ends exactly at num5.
					shipTimer += UnityEngine.Time.deltaTime * 0.25f;
					float original6 = UnityEngine.Mathf.SmoothStep(num5 - 250, num5, shipTimer);
					UnityEngine.Vector3 localPosition2 = cp.transform.localPosition;
					float num7 = localPosition2.x = original6;
					cp.transform.localPosition = localPosition2;
					cp.RepositionConnected();
					yield return null;
				}
				// Units go back to their saved parent before walking, so they stop following the
				// ship.
				aerin.transform.parent = parent;
				activeWorker.transform.parent = parent;
				StartCoroutine_Auto(aerin.Run2(((Building)mainBuilding).ConnectedPoint));
				StartCoroutine_Auto(activeWorker.Run2(((Building)mainBuilding).ConnectedPoint));
				// When Aerin reaches destinationWayPoint, L09_aerin_come ends the cutscene.
				destinationWayPoint.AerinListener = L09_aerin_come;
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Hides this object, clears IsPlaying and removes the listener that L09 put on the same
	/// waypoint, so it runs only once.
	/// </summary>
	public virtual void L09_aerin_come()
	{
		transform.active = false;
		Cutscenes.instance.IsPlaying = false;
		MainBuilding mainBuilding = BuildingsController.instance.GetMainBuilding();
		WayPoint wayPoint = ((Building)mainBuilding).ConnectedPoint.ConnectedWayPoints[0];
		wayPoint.AerinListener = null;
	}

	/// <summary>
	/// Stops the level 10 water animation and particles. It puts the water back at local (315,
	/// -544, 20) with z rotation 0, then hides both the water and this object.
	/// </summary>
	public virtual void L10_Reset()
	{
		UnityEngine.Transform transform = LevelController.instance.transform.FindChild("Map/Level10/water");
		UnityEngine.ParticleSystem particleSystem = (UnityEngine.ParticleSystem)transform.FindChild("fx").GetComponent(typeof(UnityEngine.ParticleSystem));
		transform.animation.Stop();
		particleSystem.Stop();
		transform.localPosition = new UnityEngine.Vector3(315, -544, 20);
		int num = 0;
		UnityEngine.Vector3 eulerAngles = transform.eulerAngles;
		float num2 = eulerAngles.z = num;
		transform.eulerAngles = eulerAngles;
		transform.active = false;
		this.transform.active = false;
	}

	/// <summary>
	/// Shows the water and plays its animation and particles, then clears IsPlaying after six
	/// seconds. This object stays active until L10_Reset.
	/// </summary>
	public virtual IEnumerator L10()
	{
		transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		UnityEngine.Transform water = LevelController.instance.transform.FindChild("Map/Level10/water");
		UnityEngine.ParticleSystem fx = (UnityEngine.ParticleSystem)water.FindChild("fx").GetComponent(typeof(UnityEngine.ParticleSystem));
		water.active = true;
		water.animation.Play();
		fx.Play();
		yield return new UnityEngine.WaitForSeconds(6f);
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Stops the level 12 particles and makes the light sprite transparent, unrotated and hidden,
	/// then hides this object.
	/// </summary>
	public virtual void L12_Reset()
	{
		((UnityEngine.ParticleSystem)LevelController.instance.transform.FindChild("Map/Level12/fx").GetComponent(typeof(UnityEngine.ParticleSystem))).Stop();
		tk2dBaseSprite tk2dBaseSprite2 = (tk2dBaseSprite)transform.FindChild("light").GetComponent(typeof(tk2dBaseSprite));
		int original = 0;
		UnityEngine.Color color = tk2dBaseSprite2.color;
		float num = color.a = original;
		tk2dBaseSprite2.color = color;
		int num2 = 0;
		UnityEngine.Vector3 eulerAngles = tk2dBaseSprite2.transform.eulerAngles;
		float num3 = eulerAngles.z = num2;
		tk2dBaseSprite2.transform.eulerAngles = eulerAngles;
		tk2dBaseSprite2.active = false;
		transform.active = false;
	}

	public virtual IEnumerator L12()
	{
		transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		yield return new UnityEngine.WaitForSeconds(1f);
		((UnityEngine.ParticleSystem)LevelController.instance.transform.FindChild("Map/Level12/fx").GetComponent(typeof(UnityEngine.ParticleSystem))).Play();
		tk2dBaseSprite light = (tk2dBaseSprite)transform.FindChild("light").GetComponent(typeof(tk2dBaseSprite));
		light.active = true;
		float tmr = 0f;
		while (tmr < 1f)
		{
			// tmr grows by deltaTime/5, so the light lasts five seconds. Alpha is sin(tmr·π)·0.5:
			// it starts at 0, reaches 0.5 at 2.5 seconds and is back near 0 at the end. Meanwhile
			// the light turns one full circle.
			tmr += UnityEngine.Time.deltaTime / 5f;
			float original = UnityEngine.Mathf.Sin(tmr * (float)UnityEngine.Mathf.PI) * 0.5f;
			UnityEngine.Color color = light.color;
			float num = color.a = original;
			light.color = color;
			float original2 = (float)UnityEngine.Mathf.Lerp(0f, 360f, tmr);
			UnityEngine.Vector3 euler = light.transform.eulerAngles;
			float num2 = euler.z = original2;
			light.transform.eulerAngles = euler;
			yield return null;
		}
		// Hides the light, then waits one frame before hiding this object and clearing IsPlaying.
		light.active = false;
		yield return null;
		transform.active = false;
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Makes the altar light transparent, unrotated and hidden, then hides this object.
	/// </summary>
	public virtual void L14_Reset()
	{
		tk2dBaseSprite tk2dBaseSprite2 = (tk2dBaseSprite)transform.FindChild("light_altar").GetComponent(typeof(tk2dBaseSprite));
		tk2dBaseSprite tk2dBaseSprite3 = (tk2dBaseSprite)transform.FindChild("light_ghost").GetComponent(typeof(tk2dBaseSprite));
		int original = 0;
		UnityEngine.Color color = tk2dBaseSprite2.color;
		float num = color.a = original;
		tk2dBaseSprite2.color = color;
		int num2 = 0;
		UnityEngine.Vector3 eulerAngles = tk2dBaseSprite2.transform.eulerAngles;
		float num3 = eulerAngles.z = num2;
		tk2dBaseSprite2.transform.eulerAngles = eulerAngles;
		tk2dBaseSprite2.active = false;
		transform.active = false;
	}

	/// <summary>
	/// Level 14 runs a six-second light sequence, then holds for two seconds before hiding
	/// everything and clearing IsPlaying.
	/// </summary>
	public virtual IEnumerator L14()
	{
		transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		BlockerGhostKing ghostking = (BlockerGhostKing)(UnityEngine.Object.FindObjectOfType(typeof(BlockerGhostKing)));
		bool animaway = false;
		tk2dBaseSprite light1 = (tk2dBaseSprite)transform.FindChild("light_altar").GetComponent(typeof(tk2dBaseSprite));
		tk2dBaseSprite light2 = (tk2dBaseSprite)transform.FindChild("light_ghost").GetComponent(typeof(tk2dBaseSprite));
		light1.active = true;
		light2.active = true;
		float tmr = 0f;
		while (tmr < 6)
		{
			tmr += UnityEngine.Time.deltaTime;
			// The altar light's alpha, sin(tmr/6·π), rises to 1 at three seconds and falls back to
			// 0 by six. It turns one full circle over the same span.
			float original = UnityEngine.Mathf.Sin((tmr / 6) * (float)UnityEngine.Mathf.PI);
			UnityEngine.Color color = light1.color;
			float num = color.a = original;
			light1.color = color;
			float original2 = (float)UnityEngine.Mathf.Lerp(0f, 360f, tmr / 6);
			UnityEngine.Vector3 euler = light1.transform.eulerAngles;
			float num2 = euler.z = original2;
			light1.transform.eulerAngles = euler;
			// The ghost light changes only between two and four seconds. Its alpha,
			// sin((tmr-2)/2·π), peaks at 1 at three seconds, together with the altar light, and it
			// makes one full turn in that window. Outside the window it keeps the values from the
			// last frame inside.
			if (tmr > 2 && tmr < 4)
			{
				float original3 = UnityEngine.Mathf.Sin(((tmr - 2) / 2) * (float)UnityEngine.Mathf.PI);
				UnityEngine.Color color2 = light2.color;
				float num3 = color2.a = original3;
				light2.color = color2;
				float original4 = (float)UnityEngine.Mathf.Lerp(0f, 360f, (tmr - 2) / 2);
				UnityEngine.Vector3 euler2 = light2.transform.eulerAngles;
				float num4 = euler2.z = original4;
				light2.transform.eulerAngles = euler2;
			}
			// animaway lets GoAway fire only once, on the first frame after four seconds. The bool
			// check skips the call when no BlockerGhostKing was found.
			if ((bool)ghostking && tmr > 4 && !animaway)
			{
				animaway = true;
				ghostking.GoAway();
			}
			yield return null;
		}
		yield return new UnityEngine.WaitForSeconds(2f);
		light1.active = false;
		light2.active = false;
		transform.active = false;
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Only marks a cutscene as playing for four seconds. Nothing is shown or moved here.
	/// </summary>
	public virtual IEnumerator L22()
	{
		Cutscenes.instance.IsPlaying = true;
		yield return new UnityEngine.WaitForSeconds(4f);
		Cutscenes.instance.IsPlaying = false;
	}

	public virtual void L24_Reset()
	{
		transform.active = false;
	}

	/// <summary>
	/// Finds the neighbour of the air balloon's point that has exactly one link and sends Aerin
	/// there. When she arrives, L24_flyaway takes over. If several neighbours match, the last one
	/// wins.
	/// </summary>
	public virtual void L24()
	{
		transform.active = true;
		Cutscenes.instance.IsPlaying = true;
		NeutralAirBalloon nairballoon = (NeutralAirBalloon)LevelController.instance.GetComponentInChildren(typeof(NeutralAirBalloon));
		WayPoint cp = nairballoon.ConnectedPoint;
		WayPoint wp = null;
		WayPoint[] connectedWayPoints = cp.ConnectedWayPoints;
		int i = 0;
		for (int length = ((Array)connectedWayPoints).Length; i < length; i++)
		{
			if (((Array)connectedWayPoints[i].ConnectedWayPoints).Length == 1)
			{
				wp = connectedWayPoints[i];
			}
		}
		wp.AerinListener = L24_flyaway;
		StartCoroutine_Auto(UnitsController.instance.MyAerin.Run2(wp));
	}

	/// <summary>
	/// Parents Aerin to the balloon so she rides along with its animation, then ends the cutscene
	/// four seconds later through L24_end.
	/// </summary>
	public virtual void L24_flyaway()
	{
		UnityEngine.Transform transform = ((NeutralAirBalloon)LevelController.instance.GetComponentInChildren(typeof(NeutralAirBalloon))).transform.FindChild("balloon");
		UnitsController.instance.MyAerin.transform.parent = transform;
		transform.animation.Play();
		StartCoroutine_Auto(L24_end());
	}

	public virtual IEnumerator L24_end()
	{
		yield return new UnityEngine.WaitForSeconds(4f);
		Cutscenes.instance.IsPlaying = false;
		transform.active = false;
	}

	/// <summary>
	/// Sets _Cutoff to 0 on the shared material of level 28's w1 object. Because the material is
	/// shared, every renderer that uses it changes too.
	/// </summary>
	public virtual void L28_Reset()
	{
		UnityEngine.Material sharedMaterial = LevelController.instance.transform.FindChild("Map/Level28/w1").renderer.sharedMaterial;
		sharedMaterial.SetFloat("_Cutoff", 0);
	}

	public virtual IEnumerator L28()
	{
		Cutscenes.instance.IsPlaying = true;
		UnityEngine.Material mat = LevelController.instance.transform.FindChild("Map/Level28/w1").renderer.sharedMaterial;
		float cutoffTimer = 0f;
		while (cutoffTimer < 1f)
		{
			// A rate of 0.2 gives five seconds. _Cutoff = 0.5 + cutoffTimer·0.5 rises from 0.5 to
			// 1, for example 0.75 at 2.5 seconds. The last frame can overshoot 1 slightly.
			cutoffTimer += UnityEngine.Time.deltaTime * 0.2f;
			mat.SetFloat("_Cutoff", 0.5f + cutoffTimer * 0.5f);
			yield return null;
		}
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Returns the level 29 river material's _Cutoff to 0.75 and makes the waterdam sprite opaque.
	/// </summary>
	public virtual void L29_Reset()
	{
		UnityEngine.Material sharedMaterial = LevelController.instance.transform.FindChild("Map/Level29/river").renderer.sharedMaterial;
		sharedMaterial.SetFloat("_Cutoff", 0.75f);
		tk2dSprite sprite = (tk2dSprite)LevelController.instance.transform.FindChild("Map/Level29/waterdam").GetComponent(typeof(tk2dSprite));
		int original = 1;
		UnityEngine.Color color = ((tk2dBaseSprite)sprite).color;
		float num = color.a = original;
		((tk2dBaseSprite)sprite).color = color;
	}

	public virtual IEnumerator L29()
	{
		Cutscenes.instance.IsPlaying = true;
		UnityEngine.Material mat = LevelController.instance.transform.FindChild("Map/Level29/river").renderer.sharedMaterial;
		// Starts at 0.8, above the reset value of 0.75, and climbs to 1 at 0.1 per second, which
		// takes about two seconds.
		float cutoffTimer = 0.8f;
		while (cutoffTimer < 1f)
		{
			cutoffTimer += UnityEngine.Time.deltaTime * 0.1f;
			mat.SetFloat("_Cutoff", cutoffTimer);
			yield return null;
		}
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Shows river1 fully and hides river2, which is the starting state of the L32 cross-fade.
	/// </summary>
	public virtual void L32_Reset()
	{
		tk2dSprite tk2dSprite2 = (tk2dSprite)LevelController.instance.transform.FindChild("Map/Level32/river1").GetComponent(typeof(tk2dSprite));
		tk2dSprite tk2dSprite3 = (tk2dSprite)LevelController.instance.transform.FindChild("Map/Level32/river2").GetComponent(typeof(tk2dSprite));
		int original = 1;
		UnityEngine.Color color = ((tk2dBaseSprite)tk2dSprite2).color;
		float num = color.a = original;
		((tk2dBaseSprite)tk2dSprite2).color = color;
		int num2 = 0;
		UnityEngine.Color color2 = ((tk2dBaseSprite)tk2dSprite3).color;
		float num3 = color2.a = num2;
		((tk2dBaseSprite)tk2dSprite3).color = color2;
	}

	public virtual IEnumerator L32()
	{
		Cutscenes.instance.IsPlaying = true;
		tk2dSprite river1 = (tk2dSprite)LevelController.instance.transform.FindChild("Map/Level32/river1").GetComponent(typeof(tk2dSprite));
		tk2dSprite river2 = (tk2dSprite)LevelController.instance.transform.FindChild("Map/Level32/river2").GetComponent(typeof(tk2dSprite));
		float tmr = 0f;
		float original;
		UnityEngine.Color color;
		float alpha;
		float alpha2;
		UnityEngine.Color color3;
		float alpha3;
		while (tmr < 1f)
		{
			// Five-second cross-fade: river1's alpha is 1 - tmr and river2's is tmr, so at 2.5
			// seconds both are 0.5.
			tmr += UnityEngine.Time.deltaTime * 0.2f;
			original = 1 - tmr;
			color = ((tk2dBaseSprite)river1).color;
			alpha = color.a = original;
			((tk2dBaseSprite)river1).color = color;
			alpha2 = tmr;
			color3 = ((tk2dBaseSprite)river2).color;
			alpha3 = color3.a = alpha2;
			((tk2dBaseSprite)river2).color = color3;
			yield return null;
		}
		// tmr usually passes 1 on the last frame (for example 1.004 gives river1 an alpha of
		// -0.004), so the final alphas are set to exactly 0 and 1.
		int original2 = 0;
		UnityEngine.Color color5 = ((tk2dBaseSprite)river1).color;
		float alpha4 = color5.a = original2;
		((tk2dBaseSprite)river1).color = color5;
		int original3 = 1;
		UnityEngine.Color color6 = ((tk2dBaseSprite)river2).color;
		float alpha5 = color6.a = original3;
		((tk2dBaseSprite)river2).color = color6;
		Cutscenes.instance.IsPlaying = false;
	}

	/// <summary>
	/// Returns the level 38 island to local y 340. If an ItemPosoh5 and its connected point exist,
	/// that point is returned to y 340 as well.
	/// </summary>
	public virtual void L38_Reset()
	{
		UnityEngine.Transform transform = LevelController.instance.transform.FindChild("Map/Level38/island");
		ItemPosoh5 posoh5No1 = (ItemPosoh5)BuildingsController.instance.gameObject.GetComponentInChildren(typeof(ItemPosoh5));
		if ((bool)posoh5No1)
		{
			WayPoint connectedPoint = ((Building)((ItemPosoh5)BuildingsController.instance.gameObject.GetComponentInChildren(typeof(ItemPosoh5)))).ConnectedPoint;
			if ((bool)connectedPoint)
			{
				int original = 340;
				UnityEngine.Vector3 localPosition = ((UnityEngine.Component)connectedPoint).transform.localPosition;
				float num = localPosition.y = original;
				((UnityEngine.Component)connectedPoint).transform.localPosition = localPosition;
			}
		}
		int original2 = 340;
		UnityEngine.Vector3 localPosition2 = transform.localPosition;
		float num2 = localPosition2.y = original2;
		transform.localPosition = localPosition2;
	}

	public virtual IEnumerator L38()
	{
		Cutscenes.instance.IsPlaying = true;
		UnityEngine.Transform island = LevelController.instance.transform.FindChild("Map/Level38/island");
		WayPoint posoh5No1EP = ((Building)((ItemPosoh5)BuildingsController.instance.gameObject.GetComponentInChildren(typeof(ItemPosoh5)))).ConnectedPoint;
		if ((bool)posoh5No1EP)
		{
			int original = 340;
			UnityEngine.Vector3 localPosition = ((UnityEngine.Component)posoh5No1EP).transform.localPosition;
			float num = localPosition.y = original;
			((UnityEngine.Component)posoh5No1EP).transform.localPosition = localPosition;
		}
		int original2 = 340;
		UnityEngine.Vector3 localPosition2 = island.localPosition;
		float num2 = localPosition2.y = original2;
		island.localPosition = localPosition2;
		float tmr = 0f;
		while (tmr < 1f)
		{
			// Four-second rise. The island and the ItemPosoh5 point move together from y 340 to
			// 240, reaching 290 at two seconds. RepositionConnected runs every frame after the
			// point moves.
			tmr += UnityEngine.Time.deltaTime * 0.25f;
			float original3 = UnityEngine.Mathf.Lerp(340, 240, tmr);
			UnityEngine.Vector3 localPosition3 = island.localPosition;
			float num3 = localPosition3.y = original3;
			island.localPosition = localPosition3;
			float original4 = UnityEngine.Mathf.Lerp(340, 240, tmr);
			UnityEngine.Vector3 localPosition4 = ((UnityEngine.Component)posoh5No1EP).transform.localPosition;
			float num4 = localPosition4.y = original4;
			((UnityEngine.Component)posoh5No1EP).transform.localPosition = localPosition4;
			posoh5No1EP.RepositionConnected();
			yield return null;
		}
		Cutscenes.instance.IsPlaying = false;
	}

	public virtual void L40_Reset()
	{
	}

	/// <summary>
	/// The mortess fades out over one second with particles and the spell sound, then light_fx
	/// plays. Three seconds later she is moved to a point beside NeutralParents at level 1, facing
	/// 180 degrees, and fades back in. The L40_mortessa dialogue opens three seconds after that.
	/// </summary>
	public virtual IEnumerator L40()
	{
		Cutscenes.instance.IsPlaying = true;
		transform.active = true;
		// Passing true includes inactive objects, so the first NeutralMortess is found even while
		// it is hidden.
		NeutralMortess mortess = (NeutralMortess)LevelController.instance.transform.GetComponentsInChildren(typeof(NeutralMortess), true)[0];
		((UnityEngine.Component)mortess).transform.FindChild("mortessa_away_particles").particleSystem.Play();
		bgMusic.inst.playforce("mortessaspell");
		float tmr = 0f;
		// Collects active renderers only. The same array is reused for the fade-in after the move.
		UnityEngine.Component[] skms = ((UnityEngine.Component)mortess).transform.GetComponentsInChildren(typeof(UnityEngine.SkinnedMeshRenderer));
		while (tmr < 1f)
		{
			tmr += UnityEngine.Time.deltaTime;
			int num = 0;
			UnityEngine.Component[] array = skms;
			int length = ((Array)array).Length;
			while (num < length)
			{
				float original = 1 - tmr;
				UnityEngine.Color color = ((UnityEngine.SkinnedMeshRenderer)array[num]).material.color;
				float num2 = color.a = original;
				((UnityEngine.SkinnedMeshRenderer)array[num]).material.color = color;
				num++;
			}
			yield return null;
		}
		L40_FlyToPosition();
		yield return new UnityEngine.WaitForSeconds(3f);
		// The target is the first neighbour of the NeutralParents connected point. Its index is
		// printed to the console.
		WayPoint waypointNeutralParents = ((NeutralParents)BuildingsController.instance.gameObject.GetComponentInChildren(typeof(NeutralParents))).ConnectedPoint;
		WayPoint cpNeutralParents = waypointNeutralParents.ConnectedWayPoints[0];
		UnityEngine.MonoBehaviour.print(cpNeutralParents.index);
		((Building)mortess).ConnectedPoint = cpNeutralParents;
		((Building)mortess).Level = 1;
		((Building)mortess).Angle3d = 180;
		((UnityEngine.Component)mortess).transform.FindChild("mortessa_away_particles").particleSystem.Play();
		bgMusic.inst.playforce("mortessaspell");
		tmr = 0f;
		while (tmr < 1f)
		{
			tmr += UnityEngine.Time.deltaTime;
			int num3 = 0;
			UnityEngine.Component[] array2 = skms;
			int length2 = ((Array)array2).Length;
			while (num3 < length2)
			{
				float original2 = tmr;
				UnityEngine.Color color2 = ((UnityEngine.SkinnedMeshRenderer)array2[num3]).material.color;
				float num4 = color2.a = original2;
				((UnityEngine.SkinnedMeshRenderer)array2[num3]).material.color = color2;
				num3++;
			}
			yield return null;
		}
		yield return new UnityEngine.WaitForSeconds(3f);
		transform.active = false;
		Cutscenes.instance.IsPlaying = false;
		Dialogue.instance.Show("L40_mortessa");
	}

	/// <summary>
	/// Plays the particles and the animation on the light_fx child.
	/// </summary>
	public virtual void L40_FlyToPosition()
	{
		UnityEngine.Transform transform = this.transform.FindChild("light_fx");
		transform.particleSystem.Play();
		transform.animation.Play();
	}

	/// <summary>
	/// Activates this object and fades the back panel in and out over four seconds, using alpha
	/// sin(tmr·π), which reaches 1 at two seconds. It then hides this object again.
	/// </summary>
	public virtual IEnumerator L40_finish()
	{
		transform.active = true;
		tk2dSlicedSprite back = (tk2dSlicedSprite)this.transform.FindChild("back").GetComponent(typeof(tk2dSlicedSprite));
		float tmr = 0f;
		while (tmr < 1f)
		{
			tmr += UnityEngine.Time.deltaTime * 0.25f;
			float original = UnityEngine.Mathf.Sin(tmr * (float)UnityEngine.Mathf.PI);
			UnityEngine.Color color = back.color;
			float num = color.a = original;
			back.color = color;
			yield return null;
		}
		if (Tasks.instance.CheckEvent("NeutralMortess:KILL"))
		{
		}
		transform.active = false;
		yield break;
	}

	public virtual void Main()
	{
	}
}
