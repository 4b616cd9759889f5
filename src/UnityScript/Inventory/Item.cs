/*
 * Represents one inventory entry: an id plus the slot GameObject built for it during construction.
 * The constructor instantiates the base slot prefab from Inventory.instance under the inventory,
 * then maps the id to an icon prefab and an optional tooltip text key. When a prefab is found, it
 * is added as a child icon, and the slot's clickable component receives the key and hover
 * callbacks that call back into Inventory to show or hide the tooltip. Inventory.instance must
 * already be set before any Item is created.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class Item
{
    /// <summary>
    /// Set only in the constructor and exposed read-only through id and go.
    /// </summary>
    private string _id;
    private GameObject _go;

    public Item(string  id)
    {
        _id = id;
        _go = (GameObject) Object.Instantiate(Inventory.instance.ItemPrefab);
        _go.transform.parent = Inventory.instance.transform;
        // Initial height is the current count times 100; Inventory.Rearange later replaces y with
        // its 180-unit spacing.
        _go.transform.localPosition = new Vector3(0.0f, (float) (Inventory.instance.GetItemsCount() * 100), 0.0f);
        _go.transform.localScale = new Vector3(1, 1, 1);
        GameObject ob;
        ob = null;
        string command;
        // Stays empty for ids without a header key, and an empty key makes ShowPanel hide the
        // tooltip instead of showing one.
        command = string.Empty;
        // glasses_g1 and glasses_g2 share the same header key. Any id not listed leaves ob null.
        switch (id)
        {
            case "posoh1":
                ob = Inventory.instance.ItemPosoh1Prefab;
                break;
            case "posoh2":
                ob = Inventory.instance.ItemPosoh2Prefab;
                break;
            case "posoh3":
                ob = Inventory.instance.ItemPosoh3Prefab;
                break;
            case "posoh4":
                ob = Inventory.instance.ItemPosoh4Prefab;
                break;
            case "posoh5":
                ob = Inventory.instance.ItemPosoh5Prefab;
                break;
            case "potion":
                ob = Inventory.instance.ItemPotionPrefab;
                break;
            case "seed":
                ob = Inventory.instance.ItemSeedPrefab;
                break;
            case "crystall":
                ob = Inventory.instance.ItemCrystallPrefab;
                break;
            case "handle":
                ob = Inventory.instance.ItemHandlePrefab;
                break;
            case "egg":
                ob = Inventory.instance.ItemEggPrefab;
                break;
            case "lava":
                ob = Inventory.instance.ItemLavaPrefab;
                break;
            case "potion2":
                ob = Inventory.instance.ItemPotion2Prefab;
                break;
            case "key":
                ob = Inventory.instance.ItemKeyPrefab;
                break;
            case "scarecrow_pumpkin":
                ob = Inventory.instance.Item_ScarecrowPunpkin_Prefab;
                command = "Item_Scarecrow_Pumpkin_header";
                break;
            case "scarecrow_rag":
                ob = Inventory.instance.Item_ScarecrowRag_Prefab;
                command = "Item_Scarecrow_Rag_header";
                break;
            case "scarecrow_rake":
                ob = Inventory.instance.Item_ScarecrowRake_Prefab;
                command = "Item_Scarecrow_Rake_header";
                break;
            case "grass":
                ob = Inventory.instance.Item_Grass_Prefab;
                command = "ItemGrass_header";
                break;
            case "glasses_g1":
                ob = Inventory.instance.ItemGlass1;
                command = "ItemGlassLens_header";
                break;
            case "glasses_g2":
                ob = Inventory.instance.ItemGlass2;
                command = "ItemGlassLens_header";
                break;
            case "glasses_op":
                ob = Inventory.instance.ItemGlassop;
                command = "ItemGlassOp_header";
                break;
            case "glasses":
                ob = Inventory.instance.ItemGlass;
                command = "ItemGlass_header";
                break;
            case "hummer":
                ob = Inventory.instance.ItemHummer;
                command = "ItemHummer_header";
                break;
            case "fakel":
                ob = Inventory.instance.ItemFakel;
                command = "ItemFakel_header";
                break;
            case "tea":
                ob = Inventory.instance.ItemTea;
                command = "ItemTea_header";
                break;
            case "gatekey":
                ob = Inventory.instance.ItemGateKey;
                command = "ItemGateKey_header";
                break;
            case "leaf":
                ob = Inventory.instance.ItemLeaf;
                command = "Item_Leaf_header";
                break;
            case "luten":
                ob = Inventory.instance.ItemLuten;
                command = "ItemLuten_header";
                break;
        }
        // Uses Unity's object truth test, so an unassigned prefab field is treated like an unknown
        // id. The slot is kept but gets no icon and no hover handlers, and only a log line
        // containing the id is written.
        if (!((Object)ob))
            {
                Debug.Log(RuntimeServices.op_Addition("предмет не реализован : ", id));
            }
        else
        {
            // The icon sits at local z -1 relative to its slot.
            ob = (GameObject) Object.Instantiate(ob);
            ob.transform.parent = _go.transform;
            ob.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            ob.transform.localScale = new Vector3(1, 1, 1);
            clickable oc;
            // The clickable is looked up on the slot, which is the icon's parent, so the base slot
            // prefab must carry that component.
            oc = (clickable) ob.transform.parent.GetComponent(typeof(clickable));
            oc.command = command;
            // OnIn takes ItemIn directly with its GameObject argument, while OnOut wraps ItemOut
            // in a parameterless delegate.
            oc.OnIn = Inventory.instance.ItemIn;
            oc.OnOut = delegate { Inventory.instance.ItemOut(); };
        }
    }

    public virtual string id
    {
        get
        {
            return _id;
        }
    }

    public virtual GameObject go
    {
        get
        {
            return _go;
        }
    }
}
