/*
 * Represents one goal: a building key, a condition, a localisation key for its text, and a done
 * flag, plus the label object placed in the Tasks container. The constructor needs Tasks.instance
 * to exist and takes the next layout slot from it, so tasks appear in the order they are created.
 * Changing the text lays the panel out again, and setting the done flag shows the strike-through
 * and adds task icons over matching buildings.
 */
using System;
using UnityEngine;
[Serializable]
public class Task
{
    private string _task_building;
    private string _task_condition;
    private string _task_text;
    private bool _task_check;
    private UnityEngine.GameObject _go;

    public Task(string building, string condition, string text)
    {
        _task_building = building;
        _task_condition = condition;
        _task_text = text;
        _go = (GameObject)UnityEngine.Object.Instantiate(Tasks.instance.TaskPrefab);
        _go.transform.parent = Tasks.instance.transform.FindChild("container");
        _go.transform.localScale = new Vector3(1, 1, 1);
        tk2dTextMesh txt = (tk2dTextMesh)_go.GetComponent(typeof(tk2dTextMesh));
        // The stored text is a key; only the translated string is shown.
        String s1 = LanguageManager_js.GetText(_task_text);
        txt.text = s1;
        txt.Commit();
        // Comes after Commit so the label's bounds reflect the new text when its slot is measured.
        _go.transform.localPosition = Tasks.instance.CurrentLine(txt);
        // Goes through the property so the setter's stroke and icon handling runs for the new
        // task.
        check = false;
    }
    
    public virtual String building
    {
        get
        {
            // Any name starting with "NeutralDruidsAltar" reads as exactly that, so its variants
            // all match a building of that type.
            return ((_task_building.IndexOf("NeutralDruidsAltar") == 0) ? "NeutralDruidsAltar" : _task_building);
        }
    }

    public virtual String condition
    {
        get
        {
            return _task_condition;
        }
        set
        {
            if ((value == _task_condition))
            {
                return ;
            }
    
            _task_condition = value;
        }
    }
    
    public virtual String text
    {
        get
        {
            return _task_text;
        }
        set
        {
            if ((value == _task_text))
            {
                return ;
            }
    
            _task_text = value;
            tk2dTextMesh txt = (tk2dTextMesh)_go.GetComponent(typeof(tk2dTextMesh));
            txt.text = LanguageManager_js.GetText(_task_text);
            txt.Commit();
            // The label's width may have changed, so every task is repositioned.
            Tasks.instance.Rearange();
        }
    }
    
    public virtual bool check
    {
        get
        {
            return _task_check;
        }
        set
        {
            _task_check = value;
            // The stroke is visible only while the task is done.
            _go.transform.FindChild("stroke").active = _task_check;
            foreach (Building item in BuildingsController.instance.Buildings)
            {
                // Buildings are matched by their runtime type name.
                if ((building == item.GetType().ToString()))
                {
                    Transform icons = item.transform.FindChild("icons");
                    // Creates the icon holder at the building's InfoPos with local z -120 when it
                    // has none.
                    if (!icons)
                    {
                        Boo.Lang.Builtins.print("new icons - Tasks");
                        icons = new GameObject("icons").transform;
                        icons.parent = item.transform;
                        icons.position = item.InfoPos;
                        Vector3 scope = icons.localPosition;
                        scope.z = -120;
                        icons.localPosition = scope;
                    }
    
                    Transform Task_icon = icons.FindChild("icon_task");
                    // Only clearing the flag adds an icon, and only when there isn't one already;
                    // setting it leaves icons untouched.
                    if (!value)
                    {
                        if (!Task_icon)
                        {
                            Task_icon = ((GameObject)UnityEngine.Object.Instantiate(iUI.instance.icon_task)).transform;
                            Task_icon.name = "icon_task";
                            Task_icon.parent = icons;
                            // Centred on the building's c1 collider at local z -85, and then the
                            // building's icons are rearranged.
                            Task_icon.position = icons.parent.FindChild("_colliders/c1").collider.bounds.center;
                            Vector3 scope2 = Task_icon.localPosition;
                            scope2.z = -85;
                            Task_icon.localPosition = scope2;
                            iUI.instance.IconRearrange(item);
                        }
    
                    }
    
                }
    
            }
    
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
