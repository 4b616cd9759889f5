/*
 * Runs the in-game pause menu, a window of buttons that Start binds to its handlers. Show does
 * nothing while LevelController's LevelTime is 0. Otherwise it takes the click lock and opens the
 * window. Map, Replay and Exit each start a fade coroutine with a callback to run and then hide
 * the menu at once, which releases the lock. Options, Records and GameMode open another window's
 * Show and leave this menu open.
 */
using UnityEngine;

[System.Serializable]
public class windowInGameMenu : ui_window {
    
    [System.NonSerialized]public static windowInGameMenu instance;
    
    public override void Awake() {
        instance = this;
    }

    // Use this for initialization
    public override void Start () {
        ((clickable)transform.FindChild("window/content/button_resume").GetComponent(typeof(clickable))).OnClick        = new clickable.ClickEvent(Resume);
        ((clickable)transform.FindChild("window/content/button_map").GetComponent(typeof(clickable))).OnClick           = new clickable.ClickEvent(Map);
        ((clickable)transform.FindChild("window/content/button_options").GetComponent(typeof(clickable))).OnClick       = new clickable.ClickEvent(Options);
        ((clickable)transform.FindChild("window/content/button_records").GetComponent(typeof(clickable))).OnClick       = new clickable.ClickEvent(Records);
        ((clickable)transform.FindChild("window/content/button_exit").GetComponent(typeof(clickable))).OnClick          = new clickable.ClickEvent(Exit);
        ((clickable)transform.FindChild("window/content/button_replay").GetComponent(typeof(clickable))).OnClick        = new clickable.ClickEvent(Replay);
        ((clickable)transform.FindChild("window/content/button_gamemode").GetComponent(typeof(clickable))).OnClick      = new clickable.ClickEvent(GameMode);
    }

    public override void Show() {
        // With LevelTime at 0 the method returns before Lock, so no lock is taken that a later
        // Hide would have to release.
        if (LevelController.instance.LevelTime == 0)
            return;
        clickManager.instance.Lock(transform);
        base.Show();
    }

    public override void Hide() {
        // Unlock here pairs with the Lock in Show; every path that closes the menu goes through
        // this method.
        clickManager.instance.Unlock();
        base.Hide();
    }

    public virtual void Resume() {
        Hide();
    }

    public override void Map() { 
        // fade.In runs as a coroutine with MapOpen as its callback, and Hide is called right after
        // starting it.
        StartCoroutine(fade.instance.In(iUI.instance.MapOpen));
        Hide();
    }

    public virtual void Options() {
        // This menu stays shown and keeps its lock while the options window opens.
        windowOptions.instance.Show();
    }

    public override void GameMode() {
        windowMode.instance.Show();
    }

    public virtual void Records() {
        windowTableOfRecords.instance.Show();
    }

    public virtual void Replay() {
        // LoadLevel below is the fade callback, so the loading screen opens through the fade.
        StartCoroutine(fade.instance.In(LoadLevel));
        Hide();
    }

    public virtual void Exit() {
        StartCoroutine(fade.instance.In(iUI.instance.MenuOpen));
        Hide();
    }

    /// <summary>
    /// Called as a fade callback from Replay.
    /// </summary>
    public override void LoadLevel() {
        Loading.instance.Open();
    }

}
