/*
 * Draws a radial progress fill by rebuilding the attached mesh as a triangle fan every frame.
 * Start must run first: it reads the quad's bounds and the UV range of its four vertices. These
 * values are kept because each rebuild overwrites the mesh.
 */
using UnityEngine;
using System;

[Serializable]
public class progressbar : MonoBehaviour {
	
	public Mesh mesh;
	public tk2dSprite spr;
	public int segments = 200;
	public float progress = 100;
	public bool inverted;
	
	private Vector3 center;
	
	private float width;
	private float height;
	
	private float[] xx;
	private float[] yy;
	
	private float uv_width;
	private float uv_height;
	
	private Vector2 uv_center;
	
	public virtual void Start () {
		spr = (tk2dSprite)this.GetComponent(typeof(tk2dSprite));
		mesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		center = mesh.bounds.center;
		
		width = mesh.bounds.extents.x;
		height = mesh.bounds.extents.y;
		
		xx = new float[]{mesh.uv[0].x,mesh.uv[1].x,mesh.uv[2].x,mesh.uv[3].x};
		yy = new float[]{mesh.uv[0].y,mesh.uv[1].y,mesh.uv[2].y,mesh.uv[3].y};
		uv_width = Mathf.Max(xx)-Mathf.Min(xx);
		uv_height = Mathf.Max(yy)-Mathf.Min(yy);
		uv_center = new Vector2(Mathf.Min(xx)+uv_width/2f,Mathf.Min(yy)+uv_height/2f);
	}
	
	public virtual void Circle() {
		progress = Mathf.Clamp(progress,0,100);
		segments = Mathf.Clamp(segments,3,400);
		float dd = segments;
		int i;
		
		float deltePhi = 360f/dd;
		// parts is the slice count. For example, segments 200 and progress 50 give a 1.8-degree
		// step, 100 slices, 102 vertices and 300 triangle indices, while progress 0 gives two
		// vertices and no triangles.
		int parts = (int)(dd*progress/100f);
		
		Vector3[] vertices = new Vector3[parts+2];
		Vector3[] normals = new Vector3[parts+2];
		Color[] colors = new Color[parts+2];
		Vector2[] uv = new Vector2[parts+2];
		int[] triangles = new int[parts*3];
		
		vertices[0] = center;
		uv[0] = uv_center;
		for(i=1;i<=parts+1;i++){
			// Sin for x and cos for y put the first rim vertex straight above the center and step
			// clockwise. inverted mirrors x and swaps the winding so the triangles keep facing the
			// same way.
			float x = Mathf.Sin((i-1)*deltePhi*Mathf.PI/180);
			float y = Mathf.Cos((i-1)*deltePhi*Mathf.PI/180);
			if(inverted) x*=-1;
			vertices[i] = new Vector3(x*width,y*height,0) + center;
			uv[i] = new Vector2(uv_center.x + x*uv_width/2f,uv_center.y + y*uv_height/2f);
			// The last rim vertex only closes the previous slice, so it starts no triangle.
			if((i-1)*3+2<triangles.Length) {
				triangles[(i-1)*3] = 0;
				if(inverted) {
					triangles[(i-1)*3+1] = i+1;
					triangles[(i-1)*3+2] = i+0;
				}
				else {
					triangles[(i-1)*3+1] = i+0;
					triangles[(i-1)*3+2] = i+1;
				}
			}
		}
		for(i=0;i<normals.Length;i++){
			normals[i] = Vector3.up;
			colors[i] = spr.color;
		}
		
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.normals = normals;
	}
	
	public virtual void Update() {
		Circle();
	}
	
	public void Main() {}
}
