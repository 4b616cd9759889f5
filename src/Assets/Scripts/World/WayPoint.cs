using System;
using UnityEngine;

[Serializable]
public class WayPoint : MonoBehaviour
{
    public int index;
    public Vertex vertex;

    public WayPoint[] ConnectedWayPoints;

    public Action<Worker> WorkerListener;
    public Action AerinListener;

    public virtual void Start()
    {
        // Wires the child object named "collider" and its dragable component to this waypoint's
        // mouse handlers, so that child and component must exist when Start runs.
        dragable db = (dragable)transform.FindChild("collider").GetComponent(typeof(dragable));
        db.OnDown = (ob) => { MouseDown(ob); };
        db.OnDragBegin = delegate { DragBegin(); };
        db.OnDrag = (v) => { Drag(v); };
        db.OnDragEnd = delegate { DragEnd(); };
    }

    public virtual void WorkerStepOn(Worker w)
    {
        // Only a subscribed listener is called, and it is given the worker that stepped here.
        if (WorkerListener != null ) WorkerListener(w);
    }

    public virtual void AerinStepOn(Aerin a)
    {
        // The listener gets no argument, so the Aerin instance is not passed on.
        if (AerinListener != null) AerinListener();
    }

    public virtual int Index
    {
        get { return index; }
        set { index = value; }
    }

    public virtual void MouseDown(GameObject ob)
    {   
        // Opening the parameter window needs only edit mode, unlike dragging, which also needs
        // waypoint editing.
        if (!EditorController.EditMode) return;      
            EditorController.instance.OpenParamWindow(this);
    }

    public virtual void DragBegin()
    {     
        if (!EditorController.EditMode || !EditorController.EditWayPoints) return;
        // Marks this as the waypoint being dragged until DragEnd clears it.
        EditorController.instance.ActiveWayPoint = this;        
    }        
    
    public virtual void Drag(Vector2 v)
    {
        if (!EditorController.EditMode || !EditorController.EditWayPoints) return;
        // Follows the cursor in x and y while keeping z, then moves attached buildings along.
        transform.position = (new Vector3(cursor.pos_main().x, transform.position.y, transform.position.z));
        transform.position = (new Vector3(transform.position.x, cursor.pos_main().y, transform.position.z));
        RepositionConnected();
    }
    public virtual void RepositionConnected()
    {
        Building[] buildings = BuildingsController.instance.GetConnected(this);
        foreach (Building b in buildings)
        {
            // Each building sits at waypoint position minus its Anchor: a waypoint at (5,3) with
            // anchor (1,2) puts the building at (4,1), z unchanged.
            float dx = transform.position.x - b.Anchor.x;
            b.transform.position = new Vector3(dx, b.transform.position.y, b.transform.position.z);
            float dy = transform.position.y - b.Anchor.y;
            b.transform.position = new Vector3(b.transform.position.x, dy, b.transform.position.z);
            b.ChangePosition();
        }
    }

    public virtual void DragEnd()
    {     
        if (!EditorController.EditMode || !EditorController.EditWayPoints) return;
        EditorController.instance.ActiveWayPoint = null;        
    }

    /// <summary>
    /// Empty hook for subclasses to override.
    /// </summary>
    public virtual void Main()
    {
    }
}
