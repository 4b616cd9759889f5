/*
 * Shows the intro movie on a screen-centred quad. Start builds a child object named "video" that
 * carries the movie as its texture and is hidden at zero alpha, then starts Play. Play waits for
 * the movie to load, starts it, makes the quad opaque and waits for playback to end. Play finds
 * the quad by that child name, so Start must run first.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Video : MonoBehaviour
{
	[NonSerialized]
	public static Video instance;

	public MovieTexture intro;

	public MovieTexture outro;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void Start()
	{
		Vector2 vector = new Vector2(1366f, 768f);
		var gameObject = new GameObject("video");
		peltaviaTools.CreateMesh(gameObject, (int)vector.x, (int)vector.y, 0, 0);
		gameObject.transform.parent = transform;
		// Half the screen size puts the quad's centre at the screen centre, in the parent's local
		// space.
		gameObject.transform.localPosition = new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, -205f);
		gameObject.layer = LayerMask.NameToLayer("GUI");
		gameObject.AddComponent(typeof(BoxCollider));
		gameObject.AddComponent(typeof(MeshRenderer));
		var material = new Material(Shader.Find("GAME/2DBackfaceCulled"));
		material.mainTexture = intro;
		gameObject.renderer.material = material;
		peltaviaTools.SetColor(gameObject, new Color(1f, 1f, 1f, 0f));
		StartCoroutine_Auto(Play());
	}

	public virtual IEnumerator Play()
	{
		print(1);
		while (!intro.isReadyToPlay)
		{
			yield return null;
		}
		print(2);
		intro.Play();
		// Two frames pass between starting the movie and making the quad opaque.
		yield return null;
		yield return null;
		peltaviaTools.SetColor(transform.FindChild("video").gameObject, new Color(1f, 1f, 1f, 1f));
		while (intro.isPlaying)
		{
			yield return null;
		}
		print(3);
	}

	public virtual void Update()
	{
	}
}
