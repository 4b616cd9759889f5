/*
 * Keeps the player's inventory as an array of Item objects, along with the on-screen slots that go
 * with them. Awake publishes the component through the static instance field, which Item's
 * constructor reads, so Awake must run before any item is created. Add and Del rebuild the array
 * through a UnityScript Array copy. DelItem and Del destroy the slot object and hide the info
 * panel, and Rearange restacks the slots that remain. An optional timer coroutine counts an item
 * down on a text label and removes the item when time runs out, while ShowPanel sizes and places a
 * shared tooltip found beside the inventory in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityScript.Lang;

[System.Serializable]
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Static singleton assigned in Awake; NonSerialized keeps Unity from saving it.
    /// </summary>
    [System.NonSerialized]
    public static Inventory instance;
    /// <summary>
    /// Base slot prefab instantiated for every Item; the per-id prefabs below are instantiated as
    /// its children by Item's constructor.
    /// </summary>
    public GameObject ItemPrefab;
    public GameObject timerPrefab;
    public GameObject ItemPosoh1Prefab;
    public GameObject ItemPosoh2Prefab;
    public GameObject ItemPosoh3Prefab;
    public GameObject ItemPosoh4Prefab;
    public GameObject ItemPosoh5Prefab;
    public GameObject ItemPotionPrefab;
    public GameObject ItemSeedPrefab;
    public GameObject ItemCrystallPrefab;
    public GameObject ItemEggPrefab;
    public GameObject ItemHandlePrefab;
    public GameObject ItemLavaPrefab;
    public GameObject Item_ScarecrowPunpkin_Prefab;
    public GameObject Item_ScarecrowRag_Prefab;
    public GameObject Item_ScarecrowRake_Prefab;
    public GameObject Item_Grass_Prefab;
    public GameObject ItemKeyPrefab;
    public GameObject ItemPotion2Prefab;
    public GameObject ItemGlass1;
    public GameObject ItemGlass2;
    public GameObject ItemGlassop;
    public GameObject ItemGlass;
    public GameObject ItemHummer;
    public GameObject ItemFakel;
    public GameObject ItemTea;
    public GameObject ItemGateKey;
    public GameObject ItemLeaf;
    public GameObject ItemLuten;
    /// <summary>
    /// Items in insertion order; each array position decides the slot's vertical offset in
    /// Rearange. The array is replaced rather than resized on every change.
    /// </summary>
    private Item[] _items;
    /// <summary>
    /// Set after the first pickup on level L02 shows its tutorial step, so that step appears once
    /// until Clear resets the flag.
    /// </summary>
    private bool tutorialPickup;

    public virtual void  Awake()
    {
        Inventory.instance = this;
        _items = new Item[0];
    }

    public virtual void  Start()
    {
    }

    /// <summary>
    /// Destroys every slot object, empties the array and resets the tutorial pickup flag; Rearange
    /// then has nothing to move.
    /// </summary>
    public virtual void  Clear()
    {
        Item[] tempVar = _items;
        for (int tempVar_ = 0; tempVar_ < tempVar.Length; tempVar_++)
            {
                Destroy(tempVar[tempVar_].go);
            }
        _items = new Item[0];
        Rearange();
        tutorialPickup = false;
    }

    public virtual int GetItemsCount()
    {
        return _items.Length;
    }

    /// <summary>
    /// Returns true when at least one item has the given id, using an exact, case-sensitive string
    /// comparison.
    /// </summary>
    public virtual bool Get(string id)
    {
        Item item;
        Item[] tempVar = _items;
        for (int tempVar_ = 0; tempVar_ < tempVar.Length; tempVar_++)
            {
                item = tempVar[tempVar_];
                if (id == item.id)
                    {
                        return true;
                    }
            }
        return false;
    }

    /// <summary>
    /// Counts matching items, since the same id can be added more than once.
    /// </summary>
    public virtual int GetCount(string  id)
    {
        int i;
        i = 0;
        Item item;
        Item[] tempVar = _items;
        for (int tempVar_ = 0; tempVar_ < tempVar.Length; tempVar_++)
            {
                item = tempVar[tempVar_];
                if (id == item.id)
                    {
                        i = i + 1;
                    }
            }
        return i;
    }

    /// <summary>
    /// Coroutine that puts a countdown label on the item's slot and removes the item when the time
    /// is up. Each frame adds Time.deltaTime and shows the whole seconds left, truncated: with
    /// timer 10 and 3.4 s elapsed the label reads 6.
    /// </summary>
    public virtual IEnumerator AddTimer(Item  i, float  timer)
    {
        GameObject ob;
        ob = (GameObject) Instantiate(timerPrefab);
        ob.transform.parent = i.go.transform;
        ob.transform.localPosition = new Vector3(33.0f, -37.0f, -10.0f);
        tk2dTextMesh txt;
        txt = (tk2dTextMesh) ob.GetComponent(typeof(tk2dTextMesh));
        float tmr;
        tmr = 0;
        while (tmr < timer)
            {
                // Stops quietly if the item was already removed, for example by Del or Clear, so
                // it is not deleted twice.
                if (System.Array.IndexOf(_items, i) < 0)
                    {
                        yield break;
                    }
                tmr += Time.deltaTime;
                int n;
                n = (int) (timer - tmr);
                txt.text = n.ToString();
                yield return null;
            }
        // Checked again because the item may have been removed during the final frame of the
        // countdown.
        if (System.Array.IndexOf(_items, i) >= 0)
            {
                DelItem(i);
            }
    }

    public virtual void DelItem(Item item)
    {
        Destroy(item.go);
        // Keeps every entry except this exact instance; other items with the same id stay.
        _items = System.Array.FindAll(_items, x => x != item);
        // Hides the tooltip, which may still be showing this item's text.
        ItemOut();
        Rearange();
    }

    public virtual void  Add(string  id, float  timer)
    {
        // Relies on Add(id) appending at the end, so the last element is the item just created.
        Add(id);
        StartCoroutine(AddTimer(_items[_items.Length - 1], timer));
    }

    public virtual void  Add(string  id)
    {
        // Copies the current items into a UnityScript Array, appends the new Item and converts the
        // result back to a typed Item[].
        UnityScript.Lang.Array a;
        a = new UnityScript.Lang.Array();
            {
                System.Array tempVar = _items;
                UnityScript.Lang.Array tempVar_ = a;
                for (int tempVar__ = 0; tempVar__ < tempVar.Length; tempVar__++)
                    {
                        object item__;
                        item__ = tempVar.GetValue(tempVar__);
                        tempVar_.Add(item__);
                    }
            }
        // The Item constructor builds its slot while the count still excludes the new item;
        // Rearange is not called here, so the slot keeps the constructor's height for now.
        a.Add(new Item(id));
        _items = (Item[]) a.ToBuiltin(typeof(Item));
        // Tutorial hooks: on L02 the first pickup shows ShowL02_4 once, and on L05 each pickup
        // shows ShowL05_1 unless that is already the current step. Both branches need
        // Tutorial.instance and LevelController.instance to be set.
        if (Tutorial.instance.show && LevelController.instance.LevelName == "L02" && !(tutorialPickup))
            {
                Tutorial.instance.ShowL02_4();
                tutorialPickup = true;
            }
        else
        {
            if (Tutorial.instance.show && Tutorial.instance.current != "ShowL05_1" && LevelController.instance.LevelName == "L05")
                {
                    Tutorial.instance.ShowL05_1();
                }
        }
    }

    public virtual void  Del(string  id)
    {
        UnityScript.Lang.Array a;
        a = new UnityScript.Lang.Array();
            {
                System.Array tempVar = _items;
                UnityScript.Lang.Array tempVar_ = a;
                for (int tempVar__ = 0; tempVar__ < tempVar.Length; tempVar__++)
                    {
                        object item__;
                        item__ = tempVar.GetValue(tempVar__);
                        tempVar_.Add(item__);
                    }
            }
        // Removes only the first item whose id matches, so duplicates remain. An unknown id leaves
        // the contents unchanged, but the array is still rebuilt and Rearange still runs.
        Item item;
        Item[] items = _items;
        for (int index = 0; index < items.Length; index++)
            {
                item = items[index];
                if (id == item.id)
                    {
                        Destroy(item.go);
                        a.Remove(item);
                        ItemOut();
                        break;
                    }
            }
        _items = (Item[]) a.ToBuiltin(typeof(Item));
        Rearange();
    }

    /// <summary>
    /// Stacks slots 180 units apart on local y by array position: the first at 0, the third at 360.
    /// x and z are left as they are.
    /// </summary>
    public virtual void  Rearange()
    {
        int i;
        i = 0;
        Item item;
        Item[] tempVar = _items;
        for (int tempVar_ = 0; tempVar_ < tempVar.Length; tempVar_++)
            {
                item = tempVar[tempVar_];
                i = i + 1;
                int n;
                n = (i - 1) * 180;
                Vector3 position;
                position = item.go.transform.localPosition;
                position.y = n;
                item.go.transform.localPosition = position;
            }
    }

    /// <summary>
    /// Shows the shared itemInfo tooltip with the localized text for key s, or hides it when s is
    /// empty. The panel is looked up on every call as a child of the inventory's parent, with the
    /// background one level down and the text two levels down.
    /// </summary>
    public virtual void  ShowPanel(string  s, Vector2  pos)
    {
        Transform itemInfo;
        itemInfo = instance.transform.parent.FindChild("itemInfo");
        tk2dTextMesh tx;
        tx = (tk2dTextMesh) itemInfo.GetChild(0).GetChild(0).GetComponent(typeof(tk2dTextMesh));
        tk2dSlicedSprite bg;
        bg = (tk2dSlicedSprite) itemInfo.GetChild(0).GetComponent(typeof(tk2dSlicedSprite));
        itemInfo.gameObject.active = s != string.Empty;
        if (itemInfo.gameObject.active)
            {
                tx.text = LanguageManager_js.GetText(s);
                tx.Commit();
                float width;
                // Background width is the rendered text width plus 30 units of padding; Commit
                // runs first so the bounds match the new text.
                width = ((Renderer) tx.GetComponent(typeof(Renderer))).bounds.extents.x * 2 + 30;
                Vector2 dimension;
                dimension = bg.dimensions;
                dimension.x = width;
                bg.dimensions = dimension;
                // Placed 50 units left of the given position, then set to local z -5.
                itemInfo.position = new Vector2(pos.x - 50, pos.y);
                Vector3 localPosition;
                localPosition = itemInfo.localPosition;
                localPosition.z = -5;
                itemInfo.localPosition = localPosition;
            }
    }

    /// <summary>
    /// Hover callback wired by Item: uses the clickable's command as the tooltip key and the
    /// object's position as the anchor.
    /// </summary>
    public virtual void  ItemIn(GameObject go)
    {
        ShowPanel(((clickable) go.GetComponent(typeof(clickable))).command, ((Vector2) go.transform.position));
    }

    public virtual void  ItemOut()
    {
        ShowPanel(string.Empty, Vector2.zero);
    }
}
