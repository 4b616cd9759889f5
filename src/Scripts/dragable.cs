/*
 * Adds dragging to `clickable`. `clickManager` calls `BeginDrag` with the press position, a
 * coroutine moves the object with the cursor every frame while `drag` is `Drag`, and `EndDrag`
 * stops it. The overriding `Start` does not call the base one, so the "_a"/"_d" button setup does
 * not run for dragables.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class dragable : clickable {
	public enum dragType { Begin, Drag, End };
	private clickManager cm;
	public bool freezed = false;
	
	public dragType drag = dragType.End;
	
	
	public override void Start () { cm = clickManager.instance; }
	
	[DoNotSerialize]
	public del OnDragBegin;
	[DoNotSerialize]
	public del OnDragEnd;
	public delegate void dragDel(Vector3 p);
	[DoNotSerialize]
	public dragDel OnDrag;
	
	
	public bool limited;
	public Vector4 limitBounds;
	
	Vector2 _delta;
	Vector3 clickOffset, offset = Vector3.zero;

	/// <summary>
	/// Press point with y flipped, measured from the top of the screen.
	/// </summary>
	public Vector2 clickPosition {
		get {
			Vector2 t = _delta;
			t.y = Screen.height - t.y;
			return t;
		}
	}
	/// <summary>
	/// Cursor movement since the press, in screen pixels.
	/// </summary>
	public Vector2 delta {
		get { return Input.mousePosition - (Vector3)_delta; }
	}
	
	/// <summary>
	/// `offset` is zeroed first so `CalculateNewPos` returns the bare cursor world point. `offset`
	/// then becomes position minus that point, which keeps the object where it was grabbed relative
	/// to the cursor.
	/// </summary>
	public void BeginDrag(Vector2 p) {
		_delta = p;
		clickOffset = Input.mousePosition - (Vector3)p;
		
		offset = Vector3.zero;
		Vector3 t = CalculateNewPos();
		offset = transform.position - t;
		
		drag = dragType.Drag;
		if(OnDragBegin != null)
			OnDragBegin(gameObject);
		StartCoroutine(UpdatePosition());
	}
	
	/// <summary>
	/// Ignored when no drag is active, so `OnDragEnd` fires once per drag; setting `End` also ends
	/// the `UpdatePosition` loop.
	/// </summary>
	public void EndDrag() {
		if(drag == dragType.End) return;
		drag = dragType.End;
		speed = 0;
		
			if(OnDragEnd != null)
			OnDragEnd(gameObject);
	}
	public float speed;
	/// <summary>
	/// `freezed` skips movement but keeps the callbacks. `limited` clamps local x to
	/// `limitBounds.x`..`limitBounds.z` and y to `limitBounds.y`..`limitBounds.w`. `OnDrag`
	/// receives the sampled cursor position when unlimited and the local position when limited.
	/// `speed` is the cursor distance covered over the last frame.
	/// </summary>
	public IEnumerator UpdatePosition() {
		Vector2 mPos = cursor.pos(), tPos2;
		while(drag == dragType.Drag)	{
			if(!freezed) {
				transform.position = CalculateNewPos() + clickOffset;
				
				if(limited) {
					var tPos = transform.localPosition;
					tPos.x = Mathf.Clamp(transform.localPosition.x, limitBounds.x, limitBounds.z);
					transform.localPosition = tPos;
					
					tPos = transform.localPosition;
					tPos.y = Mathf.Clamp(transform.localPosition.y, limitBounds.y, limitBounds.w);
					transform.localPosition = tPos;
				}
			}
			if(OnDrag != null)
				if(!limited) OnDrag(mPos);
				else OnDrag(transform.localPosition);

			yield return null;
			tPos2 = mPos;
			mPos = mouse.Pos();
			speed = (tPos2-mPos).magnitude;
		}
	}


	/// <summary>
	/// Projects the cursor onto the plane at the object's depth by using its z distance from the
	/// camera, keeps the object's own z, then adds `offset`.
	/// </summary>
	public Vector3 CalculateNewPos()	{
		var target = Input.mousePosition;
		Vector3 z = Camera.main.ScreenToWorldPoint(new Vector3(target.x, target.y, transform.position.z - Camera.main.transform.position.z));
		z.z = transform.position.z;
		z += offset;
		
		return z;
	}
}
