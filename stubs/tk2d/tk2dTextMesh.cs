// Stand-in for tk2dTextMesh (2D Toolkit): keeps the text and its colors; Commit has no mesh to rebuild.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	string _text = "";
	Color _color = Color.white, _color2 = Color.white;

	// a tk2d text mesh requires a MeshRenderer
	void Awake()
	{
		if (!GetComponent<Renderer>())
			gameObject.AddComponent<MeshRenderer>();
	}

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Color color2
	{
		get { return _color2; }
		set { _color2 = value; }
	}

	/// <summary>
	/// Empty here, while tk2d's Commit rebuilds the text mesh.
	/// </summary>
	public void Commit()
	{
	}
}
