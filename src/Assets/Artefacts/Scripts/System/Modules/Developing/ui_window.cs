/*
 * Base window behaviour that shows and hides a popup by animating a one-frame snapshot of it
 * rather than the live hierarchy. OnEnable caches the frame parts by child path. Show,
 * ShowWithoutFade and Hide start the AnimShow or AnimHide coroutine. Each coroutine first calls
 * CreateBlurTexture, which renders the "window" child once through the UI camera onto a
 * screen-sized quad, then scales and fades that quad over a quarter second of real time and
 * destroys it. The "window" child is active again only after a show finishes, and _windowState
 * steps through opening, opened, closing and closed. An optional full-screen fade sprite dims the
 * background, and subclasses hook the empty Begin and End methods and button handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class ui_window : MonoBehaviour
{
    /// <summary>
    /// Replaced by a new Texture2D on every CreateBlurTexture call; the snapshot quad's material
    /// uses that texture.
    /// </summary>
    public Texture2D	texture;
    public int			width;
    public int			height;
    
    
    private Transform		frame_ur;
    private Transform		frame_ul;
    private Transform		frame_dr;
    private Transform		frame_dl;
    
    private tk2dSlicedSprite		frame_u;
    private tk2dSlicedSprite		frame_d;
    private tk2dSlicedSprite		frame_l;
    private tk2dSlicedSprite		frame_r;
    private tk2dSlicedSprite		frame_back;
    
    private Transform		frame_footer;
    private Transform		frame_header;
    private Transform		frame_content;
    
    private tk2dSlicedSprite		window_fade;
    
    
    /// <summary>
    /// Callback stored by Hide(f) and run by AnimHide after the state becomes closed; Hide() clears
    /// it so an earlier callback does not fire.
    /// </summary>
    private System.Action func = null;
    
    
    private System.Action _fadeClick = null;
    /// <summary>
    /// Write-only; the value must be a System.Action or the cast throws. It is bound to the fade's
    /// click at the end of AnimShow and cleared by AnimHide, so it has to be set again before each
    /// show.
    /// </summary>
    public object FadeClick
    {
    	set{ _fadeClick = (System.Action)value; }
    }
    
    
    private WindowState _windowState = WindowState.closed;
    public WindowState windowState
    {
    	get{ return _windowState; }
    }
    
    
    private int cornerDist = 30;
    private int cornerSize = 60;
    private int verDelta = -8;
    private int horDelta = -8;
    
    public virtual tk2dSlicedSprite windowfade
    {
    	get{ return window_fade; }
    }
    
    
    
    /// <summary>
    /// Every frame path except _tophl_for_rt must exist, or GetComponent on the null Transform
    /// throws.
    /// </summary>
    public virtual void OnEnable()
    {
    	Transform	back_ur = null;

    	frame_ur = transform.FindChild("window/frame/corner_ur");
    	frame_ul = transform.FindChild("window/frame/corner_ul");
    	frame_dr = transform.FindChild("window/frame/corner_dr");
    	frame_dl = transform.FindChild("window/frame/corner_dl");
    	
    	frame_u = (tk2dSlicedSprite)transform.FindChild("window/frame/u").GetComponent(typeof(tk2dSlicedSprite));
    	frame_d = (tk2dSlicedSprite)transform.FindChild("window/frame/d").GetComponent(typeof(tk2dSlicedSprite));
    	frame_l = (tk2dSlicedSprite)transform.FindChild("window/frame/l").GetComponent(typeof(tk2dSlicedSprite));
    	frame_r = (tk2dSlicedSprite)transform.FindChild("window/frame/r").GetComponent(typeof(tk2dSlicedSprite));
    	frame_back = (tk2dSlicedSprite)transform.FindChild("window/frame/back").GetComponent(typeof(tk2dSlicedSprite));
    	

    	frame_header = transform.FindChild("window/header");
    	frame_footer = transform.FindChild("window/footer");
    	frame_content = transform.FindChild("window/content");
    	
    	back_ur = transform.FindChild("window/frame/_tophl_for_rt");
    	if( back_ur ) _tophl_for_rt = (tk2dSlicedSprite)back_ur.GetComponent(typeof(tk2dSlicedSprite));
    }

    private tk2dSlicedSprite  _tophl_for_rt;
    public virtual void Update()
    {
    	// While the first child is inactive the fade is not resized.
    	if( !transform.GetChild(0).active ) return;

    	

		if( window_fade )
		{
		    // Scaling the fade by the inverse of the window scale keeps its pixel dimensions at
		    // screen size; a window scale of 2 gives the fade a scale of 0.5.
		    float scale = 1/transform.localScale.x;
			window_fade.transform.localScale = new Vector3(scale,scale,(float)1);
			window_fade.dimensions = new Vector2(Screen.width,Screen.height);
			((BoxCollider)window_fade.GetComponent(typeof(BoxCollider))).size = new Vector3(Screen.width,Screen.height,(float)1);
		} 	

    }

    

    
    
    public virtual void Show()
    {
    	cursor.instance.ActiveCursor =  cursor.CursorState.arrow; 
    	StartCoroutine(AnimShow(true));
    }
    public virtual void ShowWithoutFade()
    {
    	if (!this.gameObject.active && this.name == "windowTutorial")
    	this.transform.parent.parent.active = true;
    	StartCoroutine(AnimShow(false));
    }
    
    public virtual void Hide()
    {
    	StartCoroutine(AnimHide());
		func = null;
    }
    /// <summary>
    /// func is assigned after StartCoroutine and still takes effect, because AnimHide yields at
    /// least once before it reads func.
    /// </summary>
    public virtual void Hide(System.Action f)
    {
    	StartCoroutine(AnimHide());
	    func = f;
    }
    public virtual IEnumerator AnimShow(bool createFade)
    {
    	OnWindowShowBegin();
    	_windowState = WindowState.opening;
    	// The fade is switched off while the snapshot is rendered, which keeps it out of the
    	// captured image.
    	if( window_fade ) window_fade.active = false;
    	GameObject go = CreateBlurTexture();
    	if( window_fade ) window_fade.active = true;
    	clickable c = null;
    	if( createFade )
    	{
	    	if( !window_fade ) 
	    	{
	    		// Created on first use as a transparent black screen-sized child with a collider
	    		// and click handler. It lasts until AnimHide destroys it, so the next show creates
	    		// it again.
	    		window_fade = (tk2dSlicedSprite)new GameObject("!fade").AddComponent(typeof(tk2dSlicedSprite));
				window_fade.SetSprite(((tk2dSlicedSprite)fade.instance.GetComponent(typeof(tk2dSlicedSprite))).Collection,"WhiteSquare");
				window_fade.dimensions = new Vector2(Screen.width,Screen.height);
				window_fade.SetBorder(0,0,0,0);
				window_fade.color = new Color(0,0,0,0);
				window_fade.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
				window_fade.transform.parent = transform;
				window_fade.gameObject.layer = LayerMask.NameToLayer("GUI");
				window_fade.gameObject.AddComponent(typeof(BoxCollider));
				window_fade.gameObject.AddComponent(typeof(clickable));
			}
			window_fade.transform.localPosition = new Vector2(0,0);
			// Local z of 1 places the fade behind the snapshot quad, which sits at local z -10.
			window_fade.transform.localPosition = new Vector3(window_fade.transform.localPosition.x,window_fade.transform.localPosition.y,1);
			c = (clickable)window_fade.gameObject.GetComponent(typeof(clickable));
		}

    	float time_begin = Time2.realtimeSinceStartup;
    	
    	float tmr = 0;
    	while( tmr < 1)
    	{
    		// Multiplying by 4 makes the animation last 0.25 seconds of real time. The last frame
    		// can overshoot 1, which lowers sin slightly.
    		tmr = (Time2.realtimeSinceStartup - time_begin) * 4; 
    		float sin = Mathf.Sin(tmr*Mathf.PI/2);
    		// Scale grows from 0.9 to 1: at tmr 0.5, sin is about 0.707 and scale is about 0.971.
    		// Snapshot alpha follows sin, and fade alpha peaks at 0.5.
    		float scale = 0.9f + sin*0.1f;
    		if( go )
    		{
    			go.transform.localScale = new Vector3(scale/transform.lossyScale.x,scale/transform.lossyScale.y,1);
				peltaviaTools.SetColor(go,new Color(1,1,1,sin));
			}
			if( window_fade )
			{
				window_fade.color = new Color(window_fade.color.r,window_fade.color.g,window_fade.color.b,sin*0.5f);
			}
    		yield return null;
    	}
    	if( go )
    	{
	    	Object.Destroy(go.renderer.material.mainTexture);
	    	Object.Destroy(go.renderer.sharedMaterial);
	    	Object.Destroy(go);
	    }
		transform.FindChild("window").active = true;
		_windowState = WindowState.opened;
		// The else belongs to the inner if: with fade but no FadeClick the click handler is
		// cleared. Without fade, c is null and is not touched.
		if( createFade )
		if( _fadeClick != null )
			c.OnClick = new clickable.ClickEvent(_fadeClick);
		else
			c.OnClick = null;
		OnWindowShowEnd();
    }
    
    public virtual IEnumerator AnimHide()
    {
    	OnWindowHideBegin();
    	_windowState = WindowState.closing;	
    	
    	// Clicks on the fade stop for the whole hide animation.
    	_fadeClick = null; 
		if( window_fade ) ((clickable)window_fade.GetComponent(typeof(clickable))).OnClick = null;
    	if( window_fade ) window_fade.active = false;
    	GameObject go = CreateBlurTexture();
    	if( window_fade ) window_fade.active = true;
    	float time_begin = Time2.realtimeSinceStartup;
    	
    	float tmr = 0;
    	while( tmr < 1)
    	{
    		// A Show started during the hide changes the state, and this coroutine then stops
    		// without running func. The new show's CreateBlurTexture removes the old snapshot.
    		if(_windowState != WindowState.closing) yield break;
    		tmr = (Time2.realtimeSinceStartup - time_begin) * 4; 
    		// SmoothStep clamps tmr, so scale eases from 1 to 0.9, snapshot alpha from 1 to 0, and
    		// fade alpha from 0.5 to 0.
    		float scale = Mathf.SmoothStep(1,0.9f,tmr);
    		go.transform.localScale = new Vector3(scale/transform.lossyScale.x,scale/transform.lossyScale.y,1);
			peltaviaTools.SetColor(go,new Color(1,1,1,Mathf.SmoothStep(1,0,tmr)));
			if( window_fade )
			{
				window_fade.color = new Color(window_fade.color.r,window_fade.color.g,window_fade.color.b,Mathf.SmoothStep(0.5f,0,tmr));
			}
    		yield return null;
    	}
    	Object.Destroy(go.renderer.material.mainTexture);
    	Object.Destroy(go.renderer.sharedMaterial);
    	Object.Destroy(go);
    	// DestroyImmediate makes window_fade compare as null at once, so the next AnimShow builds
    	// a new fade.
    	if( window_fade ) Object.DestroyImmediate(window_fade.gameObject);
		_windowState = WindowState.closed;
		if( func != null ) func();
		OnWindowHideEnd();
    }
    
    public virtual void OnWindowShowBegin()
    {
    }
    public virtual void OnWindowShowEnd()
    {
    }
    
    public virtual void OnWindowHideBegin()
    {
    }
    public virtual void OnWindowHideEnd()
    {
    }

    // What the windows answer: their buttons, their item screens and their show animations.
    public virtual void Awake() { }
    public virtual void Start() { }
    public virtual void Show(string item) { }
    public virtual void Ok() { }
    public virtual void Cancel() { }
    public virtual void Close() { }
    public virtual void Map() { }
    public virtual void Restart() { }
    public virtual void LoadLevel() { }
    public virtual void GameMode() { }
    public virtual void SetScreen(string i) { }
    public virtual IEnumerator _OnShow() { yield break; }
    public virtual IEnumerator Shake() { yield break; }
    public virtual IEnumerator FireWorks() { yield break; }
    
    
    
    public virtual GameObject CreateBlurTexture()
    { 
    	// Only one snapshot child exists at a time; a leftover "!rt!" from an interrupted
    	// animation is removed first.
    	Transform transform_prev_rt = transform.FindChild("!rt!");
    	if( transform_prev_rt )
    	{
	    	Object.Destroy(transform_prev_rt.gameObject.renderer.material.mainTexture);
	    	Object.Destroy(transform_prev_rt.gameObject.renderer.sharedMaterial);
	    	Object.DestroyImmediate(transform_prev_rt.gameObject);
    	}
		
		Camera camera_current = (Camera)GameObject.Find("2D/cam_ui").GetComponent(typeof(Camera));
    	GameObject go = new GameObject("!rt!");
    	go.layer = LayerMask.NameToLayer("GUI");
    	go.AddComponent(typeof(MeshFilter));
    	go.AddComponent(typeof(MeshRenderer));
    	peltaviaTools.CreateMesh(go,Screen.width,Screen.height,0,1);
		RenderTexture rt = new RenderTexture(Screen.width,Screen.height,24,RenderTextureFormat.ARGB32);
		rt.anisoLevel = 0;
    	rt.filterMode = FilterMode.Bilinear;
		rt.useMipMap = false;
		rt.Create();
		
		Material newMaterial = new Material(ui_helper.instance.shader);
		newMaterial.mainTexture = rt;
		go.renderer.material = newMaterial;
		peltaviaTools.SetColor(go,new Color(1,1,1,1));

    	Vector3 local_pos_back = transform.localPosition;
		float	local_pos_back_camera_z = camera_current.transform.localPosition.z;
		// The window is moved to z 300 and the camera to z 250, a fixed distance in front, so the
		// render matches wherever the window stood.
		int z = 300;
   		transform.position = new Vector3(transform.position.x,transform.position.y,z);

    	
    	camera_current.clearFlags = CameraClearFlags.SolidColor;
		camera_current.transform.localPosition = new Vector3(camera_current.transform.localPosition.x,camera_current.transform.localPosition.y,transform.position.z - 50);
		camera_current.transform.localPosition = new Vector3(0,camera_current.transform.localPosition.y,camera_current.transform.localPosition.z);
		camera_current.targetTexture = rt;
		// The "window" child is active only for this single render. It is switched off again after
		// the pixels are read.
		transform.FindChild("window").active = true;
		camera_current.Render();
		
		// The pixels are copied into a Texture2D so the render texture can be released straight
		// away.
		this.texture = new Texture2D(Screen.width,Screen.height,TextureFormat.ARGB32,false);
		RenderTexture.active = rt;
		this.texture.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
	    this.texture.Apply();
		newMaterial.mainTexture = this.texture;
		go.renderer.material = newMaterial;
		RenderTexture.active = null;
		transform.FindChild("window").active = false;

      	camera_current.targetTexture = null;
		rt.Release();
		Object.Destroy(rt);
     	// Only the camera's z and target are put back, and its clear flags are set to Depth; its
     	// local x stays 0.
     	camera_current.clearFlags = CameraClearFlags.Depth;
		camera_current.transform.localPosition = new Vector3(camera_current.transform.localPosition.x,camera_current.transform.localPosition.y,local_pos_back_camera_z);
		transform.localPosition = local_pos_back;
    	
    	go.transform.parent = transform;
		// The quad is centred on the screen plus the cursor offset, then set to local z -10 in
		// front of the window.
		go.transform.position = new Vector2(Screen.width*0.5f,Screen.height*0.5f) + cursor.screenOffset();
		go.transform.localPosition = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y,-10);
		// The quad starts fully transparent; the calling coroutine fades it in or out.
		peltaviaTools.SetColor(go,new Color(1,1,1,0));
    	return go;
    }
}
