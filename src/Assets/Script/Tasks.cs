/*
 * Holds the level's goals as Task objects, each shown as a text label. The labels flow left to
 * right in rows of a 290-unit panel and wrap 20 units down when a row is full. Add creates a Task,
 * whose constructor asks CurrentLine for its position. CheckEvent matches game event strings
 * against unfinished tasks and marks the first match done. Del and Rearange lay the remaining
 * labels out again from the start of the panel. _tasks and the currentline layout cursor are
 * shared across all of these.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class Tasks : MonoBehaviour
{
    [NonSerialized]
    public static Tasks instance;
    public GameObject TaskPrefab;
    /// <summary>
    /// Replaced by a new array on every Add or Del rather than changed in place.
    /// </summary>
    private Task[] _tasks;
    private float pause;
    private ParticleSystem particle;
    /// <summary>
    /// Layout cursor: x is how far along the current row, and y drops by 20 for each wrapped row.
    /// </summary>
    private Vector2 currentline;
    private int panelWidth;
    public Tasks()
    {
        panelWidth = 290;
    }
    
    public virtual void Awake()
    {
        instance = this;
        particle = (ParticleSystem)transform.FindChild("container/goal_complete_particle").GetComponent(typeof(ParticleSystem));
        // On the first call _tasks is null, so this only creates the empty array; later calls
        // destroy existing tasks.
        Clear();
    }
    
    public virtual void Clear()
    {
        if ((_tasks == null))
        {
            _tasks = new Task[0];
        }
        else
        {
            ClearTasks();
        }
    
        currentline = Vector2.zero;
    }
    
    /// <summary>
    /// Returns where a new label goes and advances the cursor past it. The label's right edge plus
    /// 14 padding is its width, and its stroke sprite is sized to that right edge. With the cursor
    /// at x 200 and width 100, 300 &gt;= 290, so the label goes to (0, -20) and the cursor moves to
    /// (100, -20).
    /// </summary>
    public virtual Vector2 CurrentLine(tk2dTextMesh txt)
    {
        Vector2 result = currentline;
        float right = (txt.renderer.bounds.max.x + 14);
        float maxWidth = right - 14;
        tk2dSlicedSprite stroke = (tk2dSlicedSprite)txt.transform.FindChild("stroke").GetComponent(typeof(tk2dSlicedSprite));
        Vector2 dimensions = stroke.dimensions;
        dimensions.x = maxWidth;
        stroke.dimensions = dimensions;
        if ((currentline.x + right >= panelWidth))
        {
            currentline = new Vector2(0, (currentline.y - 20));
            result = currentline;
        }
    
        currentline = (currentline + new Vector2(right, 0));
        return result;
    }
    
    public virtual void AnimCheckOut(Task s)
    {
        PreCheckWin(s);
        Check(s, true);
    }
    
    public virtual void ClearTasks()
    {
        // Del replaces _tasks, but foreach keeps the original array reference, so every task is
        // still visited.
        foreach (Task task in _tasks)
        {
            Del(task);
        }
    
        currentline = Vector2.zero;
    }
    
    public virtual int GetTasksCount()
    {
        return _tasks.Length;
    }
    
    public virtual float GetTasksWidth(Task t)
    {
        return ((tk2dTextMesh)t.go.GetComponent(typeof(tk2dTextMesh))).renderer.bounds.max.x;
    }
    
    public virtual Task GetTask(int n)
    {
        // An index at or past the end gives null instead of throwing.
        return ((n >= _tasks.Length) ? null : _tasks[n]);
    }
    
    public virtual int GetBuildingCount(string b)
    {
        int count = 0;
        foreach (Task task in _tasks)
        {
            if ((b == task.building))
            {
                count++;
            }
        }
    
        return count;
    }
    
    public virtual void Add(string building, string condition, string text)
    {
        List<Task> arr = new List<Task>(_tasks);
        arr.Add(new Task(building, condition, text));
        _tasks = arr.ToArray();
    }
    
    /// <summary>
    /// Destroys the label of the first matching task, drops it from the array, then lays out the
    /// rest again.
    /// </summary>
    public virtual void Del(Task t)
    {
        List<Task> arr = new List<Task>(_tasks);
        foreach (Task task in _tasks)
        {
            if (task == t)
            {
                Destroy(task.go);
                arr.Remove(task);
                break;
            }
        }
    
        _tasks = arr.ToArray();
        Rearange();
    }
    
    public virtual void Rearange()
    {
        currentline = Vector2.zero;
        float right;
        foreach (Task task in _tasks)
        {
            // Uses the same wrap rule as CurrentLine, but the width here is the label's full
            // rendered width (twice the extents) plus 14.
            right = (task.go.renderer.bounds.extents.x * 2 + 14);
            if ((currentline.x + right >= panelWidth))
            {
                currentline = new Vector2(0, (currentline.y - 20));
                task.go.transform.localPosition = currentline;
            }
            else
            {
                task.go.transform.localPosition = currentline;
            }
    
            currentline = (currentline + new Vector2(right, 0));
        }
    }
    
    /// <summary>
    /// Tasks are tested in order, and the first task that matches returns. An exact
    /// "building:condition" match completes it. For events that don't end in ":ALL", a task whose
    /// condition is the event plus ":ALL" makes this return true without marking anything. A
    /// COLLECT match compares the text before the last colon and the counts after it: event
    /// "Farm:COLLECT:12" against task "Farm" with condition "COLLECT:10" gives 12 &gt;= 10, so the
    /// task completes.
    /// </summary>
    public virtual bool CheckEvent(string e)
    {
        foreach (Task task in _tasks)
        {
            if (((!task.check) && (e == task.building + ":" + task.condition)))
            {
                bgMusic.inst.play("taskfinished");
                AnimCheckOut(task);
                return true;
            }
    
            if ((!e.EndsWith(":ALL")))
            {
                if (((!task.check) && ((e + ":ALL") == task.building + ":" + task.condition)))
                {
                    return true;
                }
    
                if (((!task.check) && ((task.condition.Contains("COLLECT:") && (e.Contains(":COLLECT:"))))))
                {
                    String got = e;
                    String need = task.building + ":" + task.condition;
                    if ((got.Substring(0, got.LastIndexOf(":")) == need.Substring(0, need.LastIndexOf(":"))))
                    {
                        int _got = UnityBuiltins.parseInt(got.Substring(got.LastIndexOf(":") + 1));
                        int _need = UnityBuiltins.parseInt(need.Substring(need.LastIndexOf(":") + 1));
                        if ((_got >= _need))
                        {
                            bgMusic.inst.play("taskfinished");
                            AnimCheckOut(task);
                            return true;
                        }
                    }
    
                }
    
            }
    
        }
    
        return false;
    }
    
    public virtual void Check(Task t, bool check)
    {
        t.check = check;
    }
    
    /// <summary>
    /// Runs before s is marked, so s counts as done. If every other task is checked, it starts the
    /// happy animation unless it is already playing and destroys all dropped resources in the
    /// scene.
    /// </summary>
    public virtual void PreCheckWin(Task s)
    {
        if ((_tasks.Length == 0))
        {
            return ;
        }
        bool all = true;
        foreach (Task task in _tasks)
        {
            if (((!task.check) && (task != s)))
            {
                all = false;
            }
    
        }
    
        if (all)
        {
            if ((!UnitsController.instance.AnimHappy))
            {
                StartCoroutine_Auto(UnitsController.instance.HappyAnim());
            }
    
            ResDropped[] res = (ResDropped[])FindObjectsOfType(typeof(ResDropped));
            foreach (ResDropped dropped in res)
            {
                Destroy(dropped.gameObject);
            }
    
        }
    
    }
}
