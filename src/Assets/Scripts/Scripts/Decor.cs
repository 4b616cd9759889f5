/*
 * Scene decorations that an in-game editor can select, drag, recolor, reorder and rescale, plus
 * subclasses that add idle swaying. Decor.Awake fits a BoxCollider to the rendered bounds and
 * attaches a dragable whose callbacks route back into Decor, and each handler returns early
 * outside edit mode. Property setters store private state and push it to tk2dSprite components:
 * color and light meet in SetColor, the three scale factors in SetScale, which also refits the
 * collider, and Order becomes the z position. Setting Name caches the anchor offset that Drag uses
 * to keep the grabbed point under the cursor.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DecorFire : Decor{
	/// <summary>
	/// Empty, so a fire decor only gets the collider and drag setup from Decor.Awake.
	/// </summary>
	public virtual void Start(){
	}
}

[System.Serializable]
public class DecorRollingStone : Decor
{
    public virtual void Start()
    {
        StartCoroutine(Anim());
    }

    public virtual IEnumerator Anim()
    {
        // Requires a child at main/bush.
        Transform main = transform.FindChild("main/bush");
        
        float ang = 0;

        while (true)
        {
            // Each frame ang moves a Time.deltaTime fraction of the way toward a ±5 degree sine
            // target. This gives a lagging, smoothed sway, and it freezes when deltaTime is 0.
            ang = Mathf.Lerp(ang, Mathf.Sin(Time.realtimeSinceStartup * 1) * 5, Time.deltaTime);
            main.eulerAngles = new Vector3(main.eulerAngles.x, main.eulerAngles.y, ang);
            yield return null;
        }
    }
}

[System.Serializable]
public class DecorRush : Decor{
    public virtual void Start()
    {
        StartCoroutine(Anim());
    }

    public virtual IEnumerator Anim()
    {
        // Requires children at main/v1 and main/v2.
        Transform a1 = transform.FindChild("main/v1");
        Transform a2 = transform.FindChild("main/v2");

        while (true)
        {
            
            // Angles are set directly, not smoothed. The 1 and 0.7 rates keep the two blades out
            // of step: at t ≈ 1.571 s, v1 sits at 5° and v2 at about 4.46°.
            a1.eulerAngles = new Vector3(a1.eulerAngles.x, a1.eulerAngles.y, Mathf.Sin(Time.realtimeSinceStartup * 1) * 5);
            a2.eulerAngles = new Vector3(a2.eulerAngles.x, a2.eulerAngles.y, Mathf.Sin(Time.realtimeSinceStartup * 0.7f) * 5);

            yield return null;
        }
    }
}

[System.Serializable]
public class Decor : MonoBehaviour
{
    int _order;
    float _scale;
    float _scalex;
    float _scaley;
    int _color_r;
    int _color_g;
    int _color_b;
    int _color_a;

    /// <summary>
    /// Light level from 0 to 255 that scales the RGB channels in SetColor.
    /// </summary>
    int _color_l;
    string _collectionname;
    string _name;
    tk2dSprite _spr;
    public float wind_start = 0;
    public float wind_speed = 0;
    /// <summary>
    /// Offset from the pivot to the render-bounds center, with z dropped; it is refreshed only when
    /// Name is set.
    /// </summary>
    Vector2 _anchor;
    
    public virtual void Awake()
    {
        // Assigned to fields, not setters, because SetScale reads the BoxCollider that is only
        // added further down.
        _scale = 1;
        _scalex = 1;
        _scaley = 1;
        _order = 0;
        // Color is set before light: with _color_l still 0, the first SetColor paints black, and
        // the DecorLight change right after repaints at full brightness.
        DecorColor = Color.white;

        DecorLight = 255;
     
        BoxCollider bc = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
        // Uses this object's renderer, or else the first child's, so one of them must exist.
        if (renderer){
            bc.center = renderer.bounds.center - transform.position;
            bc.extents = renderer.bounds.extents;
        }else{
            bc.center = transform.GetChild(0).renderer.bounds.center - transform.position;
            bc.extents = transform.GetChild(0).renderer.bounds.extents;
        }
        dragable d = (dragable)gameObject.AddComponent(typeof(dragable));
        d.freezed = true;
        d.OnDown = MouseDown;
        d.OnDragBegin = delegate { DragBegin(); };
        d.OnDrag = delegate(Vector3 v) { Drag(v); };
        d.OnDragEnd = delegate { DragEnd(); };
    }

    public virtual IEnumerator AnimWind()
    {
        wind_start = Random.value * 100;
        wind_speed = 0.5f + Random.value;
        Transform main = transform;
        
        while (main)
        {
            // Overwrites the z rotation with a ±1 degree sine that has a random phase (0–100) and
            // a speed between 0.5 and 1.5. The loop ends when the transform is destroyed.
            main.eulerAngles = new Vector3(main.eulerAngles.x, main.eulerAngles.y, Mathf.Sin((Time.realtimeSinceStartup + wind_start) * wind_speed) * 1);
            yield return null;
        }
    }

    public virtual tk2dSprite spr
    {
        get
        {
            // Caches the sprite on this object only, and looks it up again while it is still
            // missing.
            if (!_spr) _spr = (tk2dSprite)GetComponent(typeof(tk2dSprite));            
            return _spr;
        }
    }

    public virtual int DecorLight
    {
        get
        { return _color_l; }
        set
        {
            if (_color_l != value)
            {
                _color_l = value;
                SetColor();
            }
        }
    }

    public virtual Color32 DecorColor
    {
        get
        {
            return new Color32((byte)_color_r, (byte)_color_g, (byte)_color_b, (byte)_color_a);
        }
        set
        {
            if (_color_r != value.r || _color_g != value.g || _color_b != value.b || _color_a != value.a)
            {
                _color_r = value.r;
                _color_g = value.g;
                _color_b = value.b;
                _color_a = value.a;
                SetColor();
            }
        }
    }

    void SetColor(){
        // Light scales RGB but not alpha: r = 200 with light 128 gives 200 × 128/255 ≈ 100.4,
        // stored as 100.
        Color32 c = new Color32((byte)(_color_r * (_color_l / 255.0f)), (byte)(_color_g* (_color_l / 255.0f)), (byte)(_color_b* (_color_l / 255.0f)), (byte)_color_a);
        
        // Includes this object and inactive children.
        foreach (tk2dSprite spr in GetComponentsInChildren(typeof(tk2dSprite), true))
        spr.color = c;
       
    }
    

    public virtual string CollectionName
    {
        get { return _collectionname; }
        set { _collectionname = value; }
    }

    public virtual string Name
    {
        get { return _name; }
        set
        {
            _name = value;
            // The anchor is measured from the bounds at the current scale.
            if (renderer)
            _anchor = renderer.bounds.center -transform.position;
            else
            _anchor = transform.GetChild(0).renderer.bounds.center - transform.position;
        }
    }
    
    public virtual int Order
    {
        get { return _order; }
        set {
            if (_order != value) {
                _order = value;
                // A higher order gives a more negative z: Order 3 puts the decor at z = -3.
                int pos_z = -_order;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, pos_z);
            };
        }
    }

    public virtual float Scale
    {
        get { return _scale; }
        set {
            if (_scale != value){
                _scale = value;
                SetScale();
            };
        }
    }

    public virtual float ScaleX
    {
        get { return _scalex; }
        set {
            if (_scalex != value){
                _scalex = value;
                SetScale();
            }
        }
    }

    public virtual float ScaleY
    {
        get { return _scaley; }
        set {
            if (_scaley != value){
                _scaley = value;
                SetScale();
            }
        }
    }

    void SetScale() 
    {

        // Only this object's own sprite is scaled when it has one; otherwise every child sprite is
        // scaled. Scale 2 with ScaleX 1.5 gives x = 3, and z is left unchanged.
        if (spr)
        {
            float x = _scalex * _scale;
            spr.scale = new Vector3(x, spr.scale.y, spr.scale.z);
            float y = _scaley * _scale;
            spr.scale = new Vector3(spr.scale.x, y, spr.scale.z);
        }
        else
        {
            foreach (tk2dSprite sprite in GetComponentsInChildren(typeof(tk2dSprite), true))
            {
                float x = _scalex * _scale;
                sprite.scale = new Vector3(x, sprite.scale.y, sprite.scale.z);
                float y = _scaley * _scale;
                sprite.scale = new Vector3(sprite.scale.x, y, sprite.scale.z);
            }
        }

       
        // Refits the collider to the new bounds and relies on the BoxCollider added in Awake.
        BoxCollider bc = (BoxCollider)GetComponent(typeof(BoxCollider));
        if (renderer){
            bc.center = renderer.bounds.center - transform.position;
            bc.extents = renderer.bounds.extents;
        }else{
            bc.center = transform.GetChild(0).renderer.bounds.center - transform.position;
            bc.extents = transform.GetChild(0).renderer.bounds.extents;
        };

    }

    public virtual void OnDrawGizmos()
    {
        // Skips drawing when the object's layer bit is missing from the current camera's culling
        // mask.
        if ((Camera.current.cullingMask & 1 << gameObject.layer) == 0)
            return;

        if (EditorController.EditMode && EditorController.EditDecors ){
            Bounds b = collider.bounds;

            Color c = Color.yellow;
            if (EditorController.instance.selectedObject == this)
                c = Color.red;

            Gizmos.color = c;
            // Draws the bounds rectangle and both diagonals. The constructed corners use z 0 while
            // b.min and b.max keep their own z.
            Gizmos.DrawLine(b.min, new Vector3(b.min.x, b.max.y, 0f));
            Gizmos.DrawLine(b.min, new Vector3(b.max.x, b.min.y, 0f));
            Gizmos.DrawLine(new Vector3(b.min.x, b.max.y, 0f), b.max);
            Gizmos.DrawLine(new Vector3(b.max.x, b.min.y, 0f), b.max);
            
            Gizmos.DrawLine(b.min, b.max);
            Gizmos.DrawLine(new Vector3(b.max.x, b.min.y, 0f), new Vector3(b.min.x, b.max.y, 0f));

        
        }

    }

    public virtual void MouseDown(GameObject ob){
        if (!EditorController.EditMode) return;
        // Opens parameters in any edit mode, without the EditDecors check that the drag handlers
        // make.
        EditorController.instance.OpenParamWindow(this);
    }


    public virtual void DragBegin(){
        if (!EditorController.EditMode) return;
        if (!EditorController.EditDecors) return;
    }

    public virtual void Drag(Vector2 v){
        if (!EditorController.EditMode) return;
        if (!EditorController.EditDecors) return;

        // The argument v is ignored and the cursor position is used instead. With anchor (0.5, 1),
        // Scale 2, ScaleX 1, ScaleY 1 and the cursor at (10, 4), the decor moves to (9, 2).
        transform.position = new Vector3(cursor.pos_main().x - _anchor.x * Scale * ScaleX, transform.position.y, transform.position.z);
        transform.position = new Vector3(transform.position.x, cursor.pos_main().y - _anchor.y * Scale * ScaleY, transform.position.z);
       
    }

    public virtual void DragEnd(){
        if (!EditorController.EditMode) return;
        if (!EditorController.EditDecors) return;
    }
}
