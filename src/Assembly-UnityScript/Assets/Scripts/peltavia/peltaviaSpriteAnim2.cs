/*
 * Plays a frame animation by activating one frame object at a time and deactivating the others,
 * instead of swapping a sprite id. Awake gathers frame objects from sprNames or, when that is
 * empty, from the children, hides them all and shows the first. Each enable starts Play when
 * autoPlay is set. Play and PlayPart poll the shared stopAnim flag, which the Stop coroutine
 * raises until the end of the frame.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class peltaviaSpriteAnim2 : MonoBehaviour
{
	public Transform[] sprNames;
	int current;
	float tmr = 0;
	public float fps = 30;
	public bool Loop = true;
	public float LoopPause = 0;
	public bool LastEmpty = false;
	public bool autoPlay = true;
	public bool inverse = false;
	bool stopAnim = false;
	bool _isPlaying = false;

	public delegate void vd();
	[DoNotSerialize]
	public vd StopFunction;

	public virtual void Awake()
	{
		Transform currT = null;
		int number = transform.childCount;
		bool needInit = !(sprNames.Length == 0);
		if(needInit)
			number = sprNames.Length;
		else
			sprNames = new Transform[number];
		for(int i = 0; i < number; i++)
		{
			if(!needInit)
			{
				currT = transform.GetChild(i);
				sprNames[i] = currT;
			}
			else
				currT = sprNames[i];
			currT.gameObject.active = false;
		}
		current = 0;
		// Requires at least one frame object, otherwise index 0 is out of range.
		sprNames[current].gameObject.active = true;
	}

	public virtual void OnEnable()
	{
		// Starts a new Play coroutine each time the component is enabled.
		if(autoPlay)
			StartCoroutine(Play());
	}

	public virtual IEnumerator Stop()
	{
		// Loops that poll the flag during this frame exit; lowering it afterwards lets a later
		// Play run instead of ending at once.
		stopAnim = true;
		yield return new WaitForEndOfFrame();
		stopAnim = false;
	}

	public virtual void SetSprite(int n)
	{
		// n is not used; this only stops playback and leaves the current frame object shown.
		StartCoroutine(Stop());
	}

	public virtual bool IsPlaying
	{
		get { return _isPlaying; }
	}

	public virtual IEnumerator PlayPart(int[] n)
	{
		_isPlaying = true;
		tmr = 0;
		// current starts at 0, so the first tick activates the object at n[1].
		current = 0;
		bool show = true;

		while(!stopAnim)
		{
			tmr += Time.deltaTime;
			if(fps == 0)
			{ }
			else if(tmr > 1/fps)
			{
				tmr -= 1/fps;
				if(current < n.Length-1)
					current++;
				else
				{
					if(!LastEmpty)
						current = 0;
					else
					{
						current = -1;
						show = false;
					}
					if(Loop)
					{
						if(LoopPause > 0)
							yield return new WaitForSeconds(LoopPause);
					}
					else
						break;
				}
				// A -1 entry in n, or the empty step after the last frame, deactivates every frame
				// object.
				if(current != -1 && n[current] != -1)
				{
					show = true;
					for(int i = 0; i < sprNames.Length; i++)
						sprNames[i].gameObject.active = ((i == n[current]) ? show : false);
				}
				else
				{
					show = false;
					for(int i = 0; i < sprNames.Length; i++)
						sprNames[i].gameObject.active = show;
				}
			}
			yield return null;
		}
		stopAnim = false;
		_isPlaying = false;
		if(StopFunction != null)
			StopFunction();
	}

	public virtual IEnumerator Play()
	{
		_isPlaying = true;
		tmr = 0;
		current = -1;
		bool show = true;

		while(!stopAnim)
		{
			tmr += Time.deltaTime;
			if(fps == 0)
			{ }
			else if(tmr > 1/fps)
			{
				tmr -= 1/fps;
				// With LastEmpty set, current becomes -1 after the last frame and the next
				// increment returns it to 0.
				if(current < sprNames.Length-1)
					current++;
				else
				{
					if(!LastEmpty)
						current = 0;
					else
					{
						current = -1;
						show = false;
					}
					if(Loop)
					{
						if(LoopPause > 0)
							yield return new WaitForSeconds(LoopPause);
					}
					else
						break;
				}
				// When current is -1, no frame object changes on this tick, so the last one stays
				// visible.
				if(current != -1)
				{
					show = true;
					int i;
					if(inverse)
					{
						for(i = 0; i < sprNames.Length; i++)
							sprNames[i].gameObject.active = ((i == sprNames.Length-1-current) ? show : false);
					}
					else
					{
						for(i = 0; i < sprNames.Length; i++)
							sprNames[i].gameObject.active = ((current == i) ? show : false);
					}
				}
			}
			yield return null;
		}
		stopAnim = false;
		_isPlaying = false;
		if(StopFunction != null)
			StopFunction();
	}

	public virtual void Main(){}
}
