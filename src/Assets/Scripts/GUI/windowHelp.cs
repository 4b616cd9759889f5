/*
 * Runs a paged help window with four pages, one shown at a time. Show takes the click lock for
 * this window, resets to page 1 and calls SetScreen, which switches on the matching page child and
 * writes a "p/count" label. The arrow buttons move the page within its limits and redraw it. Hide
 * releases the click lock.
 */
using UnityEngine;

[System.Serializable]
public class windowHelp : ui_window {

    [System.NonSerialized]public static windowHelp instance;

    public override void Awake() {
        instance = this;
    }

    // Use this for initialization
    public override void Start () {
        // Outside play mode Start returns before wiring the buttons, so their click handlers are
        // set only at runtime.
        if (!Application.isPlaying) {
            return;
        }

        ((clickable)transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable))).OnClick = new clickable.ClickEvent(Ok);        
        ((clickable)transform.FindChild("window/header/button_x").GetComponent(typeof(clickable))).OnClick = new clickable.ClickEvent(Hide);        
        ((clickable)transform.FindChild("window/footer/arrow_left").GetComponent(typeof(clickable))).OnClick = new clickable.ClickEvent(Left);
        ((clickable)transform.FindChild("window/footer/arrow_right").GetComponent(typeof(clickable))).OnClick = new clickable.ClickEvent(Right);
    }

    /// <summary>
    /// Current page, counted from 1; Show sets it together with count before the first SetScreen.
    /// </summary>
    int p;
    int count;

    public override void Show() {
        // The lock taken here is released by Unlock in Hide.
        clickManager.instance.Lock(transform);

        p = 1;
        count = 4;
        SetScreen();
        base.Show();
    }

    public override void Hide() {
        clickManager.instance.Unlock();
        base.Hide();
    }

    public override void Ok() {
        Hide();
    }

    public virtual void SetScreen() {
        // Only the child whose index equals p stays active, so with p=2 and count=4 page p2 is
        // shown and p1, p3 and p4 are hidden; children p1 to p{count} must exist.
        for (int i = 1; i <= count; i++) 
            transform.FindChild("window/content/p" + i).gameObject.active = (i == p);

        tk2dTextMesh txt = (tk2dTextMesh)transform.FindChild("window/footer/count/text").GetComponent(typeof(tk2dTextMesh));
        txt.text = p.ToString()+"/"+count.ToString();
        txt.Commit();
    }

    public virtual void Right() { 
        // Clamped at count, so on the last page Right only redraws the same page.
        if (p < count)
            p++;        
        SetScreen();
    }

    public virtual void Left() {
        // Clamped at 1, so on the first page Left only redraws page 1.
        if (p > 1)
            p--;    
        SetScreen();
    }
}
