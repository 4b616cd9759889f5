/*
 * Plays a frame animation on one tk2dSprite by copying each frame object's sprite id and position
 * onto itself. Awake collects frames, records them and hides the frame objects. Play and PlayPart
 * step through frames as coroutines that poll the shared stopAnim flag, clear it on exit and then
 * call StopFunction.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Point
{
	/// <summary>
	/// Position of one node; next links to the following Point, forming a singly linked chain.
	/// </summary>
	public Vector3 p;
	public Point next;
}

[Serializable]
public class peltaviaSpriteAnim : MonoBehaviour
{
	public Transform[] sprNames;
	public int[] sprites;
	public Vector3[] spritesPos;
	int current;
	tk2dSprite spr;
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
	public vd StopLoopFunction;

	public virtual void Awake()
	{
		Transform currT = null;
		int number = transform.childCount;
		// A filled sprNames takes priority over the children, and its length sets the frame count.
		bool needInit = !(sprNames.Length == 0);
		if(needInit)
			number = sprNames.Length;
		else
			sprNames = new Transform[number];
		sprites = new int[number];
		spritesPos = new Vector3[number];

		for(int i = 0; i < number; i++)
		{
			if(!needInit)
			{
				currT = transform.GetChild(i);
				sprNames[i] = currT;
			}
			else
				currT = sprNames[i];
			
			sprites[i] = currT.GetComponent<tk2dSprite>().spriteId;
			// Stored as this object's own start position plus the child's offset, so it can be
			// assigned straight to localPosition later.
			spritesPos[i] = transform.localPosition + currT.localPosition;
			currT.gameObject.active = false;
		}
		spr = GetComponent<tk2dSprite>();
		current = 0;
		if(autoPlay)
			StartCoroutine(Play());
	}

	public virtual void OnEnable()
	{
	}

	public virtual void Stop()
	{
		// Only raises the flag; a running Play or PlayPart sees it on its next loop pass, ends and
		// clears it. With nothing running, the flag stays set and the next coroutine ends at once.
		stopAnim = true;
	}

	public virtual void SetSprite(int n)
	{
		Stop();
		spr.spriteId = sprites[n];
		transform.localPosition = spritesPos[n];
	}

	public virtual bool IsPlaying
	{
		get { return _isPlaying; }
	}

	/// <summary>
	/// n holds indexes into sprites, where -1 hides the renderer; current starts at 0, so the first
	/// tick shows n[1].
	/// </summary>
	public virtual IEnumerator PlayPart(int[] n)
	{
		_isPlaying = true;
		tmr = 0;
		current = 0;

		while(!stopAnim)
		{
			// At most one frame advances per update: with fps 30 the step is about 0.033 s and the
			// remainder carries over.
			tmr += Time.deltaTime;
			// fps 0 holds the current frame while the timer keeps growing.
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
						// -1 leaves the renderer hidden for one step; the next increment returns
						// to frame 0.
						current = -1;
						renderer.enabled = false;
					}
					if(Loop)
					{
						if(LoopPause > 0)
							yield return new WaitForSeconds(LoopPause);
					}
					else
						break;
				}
				if(current != -1 && n[current] != -1)
				{
					renderer.enabled = true;
					spr.spriteId = sprites[n[current]];
					transform.localPosition = spritesPos[n[current]];
				}
				else
					renderer.enabled = false;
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
		// Starts before the first frame so that the first tick shows frame 0.
		current = -1;

		while(!stopAnim)
		{
			tmr += Time.deltaTime;
			if(fps == 0)
			{ }
			else if(tmr > 1/fps)
			{
				tmr -= 1/fps;
				if(current < sprites.Length-1)
					current++;
				else
				{
					if(!LastEmpty)
						current = 0;
					else
					{
						current = -1;
						renderer.enabled = false;
					}
					if(Loop)
					{
						if(LoopPause > 0)
							yield return new WaitForSeconds(LoopPause);
						if(StopLoopFunction != null)
							StopLoopFunction();
					}
					else
						break;
				}
				if(current != -1)
				{
					renderer.enabled = true;
					if(inverse)
					{
						// Reverse order: with 4 frames, current 0 shows frame 3.
						spr.spriteId = sprites[sprites.Length-1-current];
						transform.localPosition = spritesPos[sprites.Length-1-current];
					}
					else
					{
						spr.spriteId = sprites[current];
						transform.localPosition = spritesPos[current];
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
