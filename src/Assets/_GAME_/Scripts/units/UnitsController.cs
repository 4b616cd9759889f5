/*
 * Keeps four build queues of buildings, one per unit kind, and creates, updates and removes the
 * level's units: a worker array plus single gryphon, aerin, healer, mortessa, ship, troll and evil
 * ant instances. buildingStackAdd sends a building to one queue using BuildingsController's
 * ForGryphon, ForAerin and ForHealer tests, adds a numbered icon_check child to it and deducts its
 * cost; calling it again for a building already queued cancels and refunds instead.
 * buildingStackDel and buildingStackCancel remove entries, and SetNums renumbers the icons that
 * remain. Every Set* spawner destroys the current unit before it may spawn a new one under this
 * transform, and HappyAnim is the level-end coroutine that either calls Win or sends the units to
 * the exit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UnitsController : MonoBehaviour
{
    /// <summary>
    /// Copy of buildingStack's length, refreshed on each UpdateUnits call.
    /// </summary>
    public int test = 0;
    /// <summary>
    /// Build queue used for buildings that pass none of the ForGryphon, ForAerin or ForHealer
    /// tests; the other three queues hold buildings routed to those units. Each queue is ordered
    /// oldest first, and index 0 is what the buildingStackGet methods return.
    /// </summary>
    public UnityScript.Lang.Array buildingStack;
    public UnityScript.Lang.Array buildingStack_gryphon;
    public UnityScript.Lang.Array buildingStack_aerin;
    public UnityScript.Lang.Array buildingStack_healer;
    /// <summary>
    /// Assigned in Awake, so other scripts that use UnitsController.instance before this object
    /// wakes will see null.
    /// </summary>
    [System.NonSerialized]
    public static UnitsController instance;
    public GameObject workerPrefab;
    public GameObject gryphonPrefab;
    public GameObject aerinPrefab;
    public GameObject healerPrefab;
    public GameObject mortessaPrefab;
    public GameObject shipPrefab;
    public GameObject trollPrefab;
    public GameObject evilantPrefab;
    public GameObject fx_aerin;
    public GameObject fx_healer;
    /// <summary>
    /// Live workers. Every change replaces the whole array (SetWorkersCount, AddWorker, DelWorker,
    /// DeleteAllWorkers), so code must not hold on to an old copy.
    /// </summary>
    public Worker[] Workers;
    /// <summary>
    /// Backing fields for the single special units; the matching Del* methods destroy the object
    /// but leave the field set.
    /// </summary>
    private Gryphon _MyGryphon;
    private Healer _MyHealer;
    private Mortessa _MyMortessa;
    private Ship _MyShip;
    private Troll _MyTroll;
    private EvilAnt _MyEvilAnt;
    public Aerin MyAerin;
    /// <summary>
    /// Set while HappyAnim runs its celebration and cleared again only once Win is called, so a
    /// repeat call skips straight to the exit step.
    /// </summary>
    public bool AnimHappy;
    /// <summary>
    /// The queues are created here, so any call to buildingStackAdd or the other queue methods
    /// before Awake would find them null.
    /// </summary>
    public virtual void  Awake()
    {
        instance = this;
        buildingStack = new UnityScript.Lang.Array();
        buildingStack_gryphon = new UnityScript.Lang.Array();
        buildingStack_aerin = new UnityScript.Lang.Array();
        buildingStack_healer = new UnityScript.Lang.Array();
    }
    public virtual void  Start()
    {
    }
    /// <summary>
    /// Empties all four queues and clears the happy flag. It does not remove icons from the
    /// buildings or refund their costs.
    /// </summary>
    public virtual void  Reset()
    {
        buildingStack.Clear();
        buildingStack_gryphon.Clear();
        buildingStack_aerin.Clear();
        buildingStack_healer.Clear();
        AnimHappy = false;
    }
    /// <summary>
    /// Acts as a toggle. If b is not in the queue chosen for it, b is added, gets an icon_check
    /// child in flag mode, and its cost is subtracted. If b is already there, the call becomes
    /// buildingStackCancel, which refunds. Either way, that queue's icons are then renumbered.
    /// </summary>
    public virtual void  buildingStackAdd(Building b)
    {
        Transform t = null;
        int[] cost = null;
        // Routing order here is gryphon, then aerin, then healer, then the general queue. The
        // remove, cancel and lookup methods test healer first.
        if (BuildingsController.instance.ForGryphon(b))
        {
            if (!peltaviaTools.Contains(buildingStack_gryphon, b))
            {
                buildingStack_gryphon.Add(b);
                // The icon is named "icon_check" because buildingStackDel, buildingStackCancel and
                // SetNums find it again by that child name.
                t = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
                t.name = "icon_check";
                t.parent = b.transform;
                t.position = b.SelectPos.center;
                // Moves the icon to the centre of the building's SelectPos, then forces its world
                // z to -210 while keeping x and y.
                int v0 = -210;
                Vector3 tmp0 = t.position;
                tmp0.z = (float)v0;
                t.position = tmp0;
                ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToFlag();
                // A null cost means nothing is deducted; the building is still queued.
                cost = BuildingsController.instance.GetBuildingCost(b);
                if (cost != null)
                    LevelController.instance.DelResources(cost);
            }
            else
            {
                buildingStackCancel(b);
            }
            SetNums(buildingStack_gryphon);
        }
        else
        {
            if (BuildingsController.instance.ForAerin(b))
            {
                if (!peltaviaTools.Contains(buildingStack_aerin, b))
                {
                    buildingStack_aerin.Add(b);
                    t = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
                    t.name = "icon_check";
                    t.parent = b.transform;
                    t.position = b.SelectPos.center;
                    int v1 = -210;
                    Vector3 tmp1 = t.position;
                    tmp1.z = (float)v1;
                    t.position = tmp1;
                    ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToFlag();
                    cost = BuildingsController.instance.GetBuildingCost(b);
                    if (cost != null)
                        LevelController.instance.DelResources(cost);
                }
                else
                {
                    buildingStackCancel(b);
                }
                SetNums(buildingStack_aerin);
            }
            else
            {
                if (BuildingsController.instance.ForHealer(b))
                {
                    if (!peltaviaTools.Contains(buildingStack_healer, b))
                    {
                        buildingStack_healer.Add(b);
                        t = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
                        t.name = "icon_check";
                        t.parent = b.transform;
                        t.position = b.SelectPos.center;
                        int v2 = -210;
                        Vector3 tmp2 = t.position;
                        tmp2.z = (float)v2;
                        t.position = tmp2;
                        ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToFlag();
                        cost = BuildingsController.instance.GetBuildingCost(b);
                        if (cost != null)
                            LevelController.instance.DelResources(cost);
                        // Only for the healer queue: queuing a BlockerAnimal raises the healer's
                        // grassBlocked count, and toggling it off lowers the count. This goes
                        // through the MyHealer property, which can return null when the healer's
                        // place is off screen outside a cinema.
                        if (b as BlockerAnimal)
                            MyHealer.grassBlocked = MyHealer.grassBlocked + 1;
                    }
                    else
                    {
                        buildingStackCancel(b);
                        if (b as BlockerAnimal)
                            MyHealer.grassBlocked = MyHealer.grassBlocked - 1;
                    }
                    SetNums(buildingStack_healer);
                }
                else
                {
                    if (!peltaviaTools.Contains(buildingStack, b))
                    {
                        buildingStack.Add(b);
                        t = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
                        t.name = "icon_check";
                        t.parent = b.transform;
                        t.position = b.SelectPos.center;
                        int v3 = -210;
                        Vector3 tmp3 = t.position;
                        tmp3.z = (float)v3;
                        t.position = tmp3;
                        ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToFlag();
                        cost = BuildingsController.instance.GetBuildingCost(b);
                        if (cost != null)
                            LevelController.instance.DelResources(cost);
                    }
                    else
                    {
                        buildingStackCancel(b);
                    }
                    SetNums(buildingStack);
                }
            }
        }
    }
    /// <summary>
    /// Removes b from its queue without a refund, for example once the building has been dealt
    /// with. If b.WaitingFor is set, the icon is kept and switched back to check mode with ToCheck;
    /// otherwise the icon is destroyed. Nothing happens if b is not queued.
    /// </summary>
    public virtual void  buildingStackDel(Building b)
    {
        Transform t = null;
        if (BuildingsController.instance.ForHealer(b))
        {
            if (peltaviaTools.Contains(buildingStack_healer, b))
            {
                buildingStack_healer.Remove(b);
                t = b.transform.FindChild("icon_check");
                if (t)
                    if (!b.WaitingFor)
                        Destroy(t.gameObject);
                    else
                        ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToCheck();
                SetNums(buildingStack_healer);
            }
        }
        else
        {
            if (BuildingsController.instance.ForGryphon(b))
            {
                if (peltaviaTools.Contains(buildingStack_gryphon, b))
                {
                    buildingStack_gryphon.Remove(b);
                    t = b.transform.FindChild("icon_check");
                    if (t)
                        if (!b.WaitingFor)
                            Destroy(t.gameObject);
                        else
                            ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToCheck();
                    SetNums(buildingStack_gryphon);
                }
            }
            else
            {
                if (BuildingsController.instance.ForAerin(b))
                {
                    if (peltaviaTools.Contains(buildingStack_aerin, b))
                    {
                        buildingStack_aerin.Remove(b);
                        t = b.transform.FindChild("icon_check");
                        if (t)
                            if (!b.WaitingFor)
                                Destroy(t.gameObject);
                            else
                                ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToCheck();
                        SetNums(buildingStack_aerin);
                    }
                }
                else
                {
                    if (peltaviaTools.Contains(buildingStack, b))
                    {
                        buildingStack.Remove(b);
                        t = b.transform.FindChild("icon_check");
                        if (t)
                            if (!b.WaitingFor)
                                Destroy(t.gameObject);
                            else
                                ((icon_check_anim)t.GetComponent(typeof(icon_check_anim))).ToCheck();
                        SetNums(buildingStack);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Removes b from its queue and gives its cost back through AddResources, which reverses the
    /// deduction made by buildingStackAdd. The icon is destroyed only when b is not WaitingFor; if
    /// it is, the icon is left as it is. Nothing happens if b is not queued.
    /// </summary>
    public virtual void  buildingStackCancel(Building b)
    {
        Transform t = null;
        int[] cost = null;
        if (BuildingsController.instance.ForHealer(b))
        {
            if (peltaviaTools.Contains(buildingStack_healer, b))
            {
                buildingStack_healer.Remove(b);
                if (!b.WaitingFor)
                {
                    t = b.transform.FindChild("icon_check");
                    if (t)
                        Destroy(t.gameObject);
                }
                cost = BuildingsController.instance.GetBuildingCost(b);
                if (cost != null)
                    LevelController.instance.AddResources(cost);
                SetNums(buildingStack_healer);
            }
        }
        else
        {
            if (BuildingsController.instance.ForGryphon(b))
            {
                if (peltaviaTools.Contains(buildingStack_gryphon, b))
                {
                    buildingStack_gryphon.Remove(b);
                    if (!b.WaitingFor)
                    {
                        t = b.transform.FindChild("icon_check");
                        if (t)
                            Destroy(t.gameObject);
                    }
                    cost = BuildingsController.instance.GetBuildingCost(b);
                    if (cost != null)
                        LevelController.instance.AddResources(cost);
                    SetNums(buildingStack_gryphon);
                }
            }
            else
            {
                if (BuildingsController.instance.ForAerin(b))
                {
                    if (peltaviaTools.Contains(buildingStack_aerin, b))
                    {
                        buildingStack_aerin.Remove(b);
                        if (!b.WaitingFor)
                        {
                            t = b.transform.FindChild("icon_check");
                            if (t)
                                Destroy(t.gameObject);
                        }
                        cost = BuildingsController.instance.GetBuildingCost(b);
                        if (cost != null)
                            LevelController.instance.AddResources(cost);
                        SetNums(buildingStack_aerin);
                    }
                }
                else
                {
                    if (peltaviaTools.Contains(buildingStack, b))
                    {
                        buildingStack.Remove(b);
                        if (!b.WaitingFor)
                        {
                            t = b.transform.FindChild("icon_check");
                            if (t)
                                Destroy(t.gameObject);
                        }
                        cost = BuildingsController.instance.GetBuildingCost(b);
                        if (cost != null)
                            LevelController.instance.AddResources(cost);
                        SetNums(buildingStack);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Numbers the icon_check icons in queue order, starting at 1. For example, for the queue [A,
    /// B, C] the icons show 1, 2, 3, and after A is removed B shows 1 and C shows 2. An entry whose
    /// icon is missing is logged as a warning and does not use up a number. A destroyed or null
    /// entry logs an error instead.
    /// </summary>
    public virtual void  SetNums(UnityScript.Lang.Array bb)
    {
        int num = 1;
        string str = string.Empty;
        // bb is enumerated through the UnityScript runtime, and each item is coerced to Building
        // when it is not already one.
        for (IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(bb); enumerator.MoveNext();) {
            object item = enumerator.Current;
            if (!(item is Building))
                item = Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Building));
            Building b = ((Building)(item));
            if (b)
            {
                str = Boo.Lang.Runtime.RuntimeServices.op_Addition(str, Boo.Lang.Runtime.RuntimeServices.op_Addition(((Object)b).name, ", "));
                Transform iconF = b.transform.FindChild("icon_check");
                if (iconF)
                {
                    icon_check_anim icon = ((icon_check_anim)(iconF.GetComponent(typeof(icon_check_anim))));
                    icon.SetNum(num++);
                }
                else
                {
                    Debug.LogWarning(b);
                }
            }
            else
            {
                Debug.LogError("*** Сбой в SET NUMS! Возможно нарушение очереди");
            }
        }
    }
    
    /// <summary>
    /// Returns the head of the general queue without removing it, or null when the queue is empty;
    /// the three versions below do the same for the other queues.
    /// </summary>
    public virtual Building buildingStackGet()
    {
        if (buildingStack.length == 0)
            return null;
        else
            return (Building)buildingStack[0];
    }
    public virtual Building buildingStackGet_gryphon()
    {
        if (buildingStack_gryphon.length == 0)
            return null;
        else
            return (Building)buildingStack_gryphon[0];
    }
    public virtual Building buildingStackGet_healer()
    {
        if (buildingStack_healer.length == 0)
            return null;
        else
            return (Building)buildingStack_healer[0];
    }
    public virtual Building buildingStackGet_aerin()
    {
        if (buildingStack_aerin.length == 0)
            return null;
        else
            return (Building)buildingStack_aerin[0];
    }
    /// <summary>
    /// Reports whether b is in the queue it would be routed to. The tests run healer, gryphon,
    /// aerin, and then the general queue.
    /// </summary>
    public virtual bool IsBuildingInStack(Building b)
    {
        if (BuildingsController.instance.ForHealer(b))
            return peltaviaTools.Contains(buildingStack_healer, b);
        else
        {
            if (BuildingsController.instance.ForGryphon(b))
                return peltaviaTools.Contains(buildingStack_gryphon, b);
            else
            {
                if (BuildingsController.instance.ForAerin(b))
                    return peltaviaTools.Contains(buildingStack_aerin, b);
                else
                    return peltaviaTools.Contains(buildingStack, b);
            }
        }
    }
    /// <summary>
    /// Passes cinema start to every worker and to the gryphon, aerin and healer. The mortessa,
    /// ship, troll and evil ant are not told. The healer is skipped whenever the MyHealer getter
    /// returns null.
    /// </summary>
    public virtual void  InCinema()
    {
        Worker[] workers = Workers;
        int idx = 0;
        while (idx < workers.Length)
        {
            Worker v = workers[idx];
            idx++;
            v.InCinema();
        }
        // Unity's bool conversion of a component is false for null or destroyed objects, so units
        // that were removed are skipped.
        if (MyGryphon)
            MyGryphon.InCinema();
        if (MyAerin)
            MyAerin.InCinema();
        if (MyHealer)
            MyHealer.InCinema();
    }
    /// <summary>
    /// Reverses InCinema for the same set of units.
    /// </summary>
    public virtual void  OutCinema()
    {Worker[] workers =Workers;
        int idx = 0;
        while (idx < workers.Length)
        {
            Worker v = workers[idx];
            idx++;
            v.OutCinema();
        }
        if (MyGryphon)
            MyGryphon.OutCinema();
        if (MyAerin)
            MyAerin.OutCinema();
        if (MyHealer)
            MyHealer.OutCinema();
    }
    /// <summary>
    /// Runs UpdateState on each worker and then on each special unit that exists; the order here
    /// sets which unit's state update runs first.
    /// </summary>
    public virtual void  UpdateUnits()
    {
        test = buildingStack.length;
        Worker[] workers =Workers;
        int idx = 0;
        while (idx < workers.Length)
        {
            Worker v = workers[idx];
            idx++;
            v.UpdateState();
        }
        if (MyGryphon)
            MyGryphon.UpdateState();
        if (MyAerin)
            MyAerin.UpdateState();
        if (MyHealer)
            MyHealer.UpdateState();
        if (MyMortessa)
            MyMortessa.UpdateState();
        if (MyShip)
            MyShip.UpdateState();
        if (MyTroll)
            MyTroll.UpdateState();
        if (MyEvilAnt)
            MyEvilAnt.UpdateState();
    }
    /// <summary>
    /// Destroys each worker's fx object and the worker itself, then replaces Workers with an empty
    /// array.
    /// </summary>
    public virtual void  DeleteAllWorkers()
    {
        Worker[] workers =Workers;
        int idx = 0;
        while (idx < workers.Length)
        {
            Worker v = workers[idx];
            idx++;
            Destroy(v.fx.gameObject);
            Destroy(v.gameObject);
        }
        Workers = new Worker[]{};
    }
    /// <summary>
    /// Rebuilds the workforce from scratch, so a count below 1, a missing main building or a main
    /// building without ConnectedPoint all leave zero workers. Each new worker starts at the main
    /// building's connected point with local z 0 and unit scale, and that point is its
    /// currentPosition.
    /// </summary>
    public virtual void  SetWorkersCount(int count)
    {
        DeleteAllWorkers();
        if (count < 1)
            return ;
        MainBuilding to = BuildingsController.instance.GetMainBuilding();
        if (!to)
        {
            Debug.LogWarning("Еще нет главного здания.");
            return ;
        }
        if (!((Building)to).ConnectedPoint)
        {
            Debug.LogWarning("У главного здания нет точки привязки.");
            return ;
        }
        // Workers are gathered in a UnityScript Array and turned into a Worker[] once all of them
        // have been created.
        var arr = new UnityScript.Lang.Array();
        int i;
        for (i = 0; (i < count); ++i)
        {
            GameObject worker = (GameObject)Instantiate(workerPrefab);
            worker.transform.parent = transform;
            worker.transform.position = ((Building)to).ConnectedPoint.transform.position;
            int v = 0;
            Vector3 tmp0 = worker.transform.localPosition;
            tmp0.z = (float)v;
            worker.transform.localPosition = tmp0;
            worker.transform.localScale = new Vector3(1, 1, 1);
            ((Worker)worker.GetComponent(typeof(Worker))).currentPosition = ((Building)to).ConnectedPoint;
            arr.Add((Worker)worker.GetComponent(typeof(Worker)));
        }
        Workers = (Worker[])arr.ToBuiltin(typeof(Worker));
    }
    public virtual Gryphon MyGryphon
    {
        get
        {
            return _MyGryphon;
        }
        set
        {
            _MyGryphon = value;
        }
    }
    /// <summary>
    /// Outside a cinema, returns null whenever a healer place exists and BuildingsController says
    /// it is off screen, even though a healer object exists. Code that must reach the real object,
    /// such as DelHealer, reads _MyHealer directly.
    /// </summary>
    public virtual Healer MyHealer
    {
        get
        {
            if ((!CinemaController.instance.IsPlaying))
            {
                Building buildingMyHealer = BuildingsController.instance.GetHealerPlace();
                if (((buildingMyHealer) && (BuildingsController.instance.OutOfScreen(buildingMyHealer))))
                    return null;
            }
            return _MyHealer;
        }
        set
        {
            _MyHealer = value;
        }
    }
    /// <summary>
    /// Replaces the healer. With b false, or with no healer place, it only removes the old one. The
    /// new healer is placed at the place's position plus its Anchor, and its currentPosition is the
    /// place's ConnectedPoint.
    /// </summary>
    public virtual void  SetHealer(bool b)
    {
        DelHealer();
        if (!b)
            return ;
        Building to = BuildingsController.instance.GetHealerPlace();
        if (!to) return ;
        var healer = (GameObject)Instantiate(healerPrefab);
        healer.transform.parent = transform;
        healer.transform.position = ((Transform)((Building)to).transform).position + ((Building)to).Anchor;
        healer.transform.localScale = new Vector3(1, 1, 1);
        ((Healer)healer.GetComponent(typeof(Healer))).currentPosition = ((Building)to).ConnectedPoint;
        MyHealer = (Healer)(healer.GetComponent(typeof(Healer)));
    }
    public virtual Mortessa MyMortessa
    {
        get
        {
            return _MyMortessa;
        }
        set
        {
            _MyMortessa = value;
        }
    }
    /// <summary>
    /// Replaces the mortessa and starts it in Wait. It is not given a position, so it keeps the
    /// position of the instantiated prefab. The ship, troll and evil ant spawners below follow the
    /// same pattern.
    /// </summary>
    public virtual void  SetMortessa(bool b)
    {
        DelMortessa();
        if (!b)
            return ;
        var mortessa = (GameObject)Instantiate(mortessaPrefab);
        mortessa.transform.parent = transform;
        mortessa.transform.localScale = new Vector3(1, 1, 1);
        MyMortessa = (Mortessa)(mortessa.GetComponent(typeof(Mortessa)));
        MyMortessa.CurrentState = Mortessa.UnitState.Wait;
    }
    public virtual Ship MyShip
    {
        get
        {
            return _MyShip;
        }
        set
        {
            _MyShip = value;
        }
    }
    public virtual void  SetShip(bool b)
    {
        DelShip();
        if (!b)
            return ;
        var ship = (GameObject)Instantiate(shipPrefab);
        ship.transform.parent = transform;
        ship.transform.localScale = new Vector3(1, 1, 1);
        MyShip = (Ship)(ship.GetComponent(typeof(Ship)));
        MyShip.CurrentState = Ship.UnitState.Wait;
    }
    public virtual Troll MyTroll
    {
        get
        {
            return _MyTroll;
        }
        set
        {
            _MyTroll = value;
        }
    }
    public virtual void  SetTroll(bool b)
    {
        DelTroll();
        if (!b)
            return ;
        var animal = (GameObject)Instantiate(trollPrefab);
        animal.transform.parent = transform;
        animal.transform.localScale = new Vector3(1, 1, 1);
        MyTroll = (Troll)(animal.GetComponent(typeof(Troll)));
        MyTroll.CurrentState = Troll.UnitState.Wait;
    }
    public virtual EvilAnt MyEvilAnt
    {
        get
        {
            return _MyEvilAnt;
        }
        set
        {
            _MyEvilAnt = value;
        }
    }
    public virtual void  SetEvilAnt(bool b)
    {
        DelEvilAnt();
        if (!b)
            return ;
        var animal = (GameObject)Instantiate(evilantPrefab);
        animal.transform.parent = transform;
        animal.transform.localScale = new Vector3(1, 1, 1);
        MyEvilAnt = (EvilAnt)(animal.GetComponent(typeof(EvilAnt)));
        MyEvilAnt.CurrentState = EvilAnt.UnitState.Wait;
    }
    /// <summary>
    /// Replaces the gryphon at the place returned by GetGryphonPlace. That place is used without a
    /// null check, so calling this with b true while no gryphon place exists will throw.
    /// </summary>
    public virtual void  SetGryphon(bool b)
    {
        DelGryphon();
        if (!b)
            return ;
        bool must_fly = BuildingsController.instance.gryphon_must_fly;
        Building gryphonPlace = BuildingsController.instance.GetGryphonPlace();
        GameObject animal = (GameObject)Instantiate(gryphonPrefab);
        animal.transform.parent = transform;
        animal.transform.localScale = new Vector3(1, 1, 1);
        // The spawn point is the place's ConnectedPoint when it has one, otherwise the place
        // position plus Anchor. A NeutralPit moves it 120 units down in y; for example, a
        // connected point at (300, 200) gives (300, 80).
        if (gryphonPlace.ConnectedPoint)
        {
            if (gryphonPlace as NeutralPit)
            {
                animal.transform.position = gryphonPlace.ConnectedPoint.transform.position + ((Vector3)new Vector2(0, -120));
            }
            else
            {
                animal.transform.position = gryphonPlace.ConnectedPoint.transform.position;
            }
        }
        else
        {
            if (gryphonPlace as NeutralPit)
            {
                animal.transform.position = ((Transform)gryphonPlace.transform).position + gryphonPlace.Anchor + ((Vector3)new Vector2(0, -120));
            }
            else
            {
                animal.transform.position = ((Transform)gryphonPlace.transform).position + gryphonPlace.Anchor;
            }
        }
        // Local z is set to -50 after the x/y placement.
        int v = -50;
        Vector3 tmp0 = animal.transform.localPosition;
        tmp0.z = (float)v;
        animal.transform.localPosition = tmp0;
        ((Gryphon)animal.GetComponent(typeof(Gryphon))).currentPosition = gryphonPlace.ConnectedPoint;
        _MyGryphon = (Gryphon)(animal.GetComponent(typeof(Gryphon)));
        // When gryphon_must_fly is set, the gryphon is moved to 120 below gryphon_pit's connected
        // point, which also resets its z to that point's z. It is then sent with Run toward
        // gryphonPlace and put in GoBack.
        if (must_fly)
        {
            _MyGryphon.currentPosition = BuildingsController.instance.gryphon_pit.ConnectedPoint;
            ((Transform)_MyGryphon.transform).position = BuildingsController.instance.gryphon_pit.ConnectedPoint.transform.position + ((Vector3)new Vector2(0, -120));
            _MyGryphon.Run(gryphonPlace);
            _MyGryphon.CurrentState = Gryphon.UnitState.GoBack;
        }
    }
    /// <summary>
    /// Replaces Aerin at the main building's position plus Anchor. If there is no main building,
    /// the old Aerin is still removed and no new one appears.
    /// </summary>
    public virtual void  SetAerin(bool b)
    {
        DelAerin();
        if (!b)
            return ;
        MainBuilding to = BuildingsController.instance.GetMainBuilding();
        if (!to)
            return ;
        var aerin = (GameObject)Instantiate(aerinPrefab);
        aerin.transform.parent = transform;
        aerin.transform.position = ((Transform)to.transform).position + to.Anchor;
        aerin.transform.localScale = new Vector3(1, 1, 1);
        ((Aerin)aerin.GetComponent(typeof(Aerin))).currentPosition = to.ConnectedPoint;
        MyAerin = (Aerin)(aerin.GetComponent(typeof(Aerin)));
    }
    /// <summary>
    /// Adds one worker at the main building and returns it. The main building is not null-checked
    /// here. The array is grown by converting to a UnityScript Array and back, and Start is called
    /// on the worker right away, before it is returned.
    /// </summary>
    public virtual Worker AddWorker()
    {
        MainBuilding to = BuildingsController.instance.GetMainBuilding();
        var worker = (GameObject)Instantiate(workerPrefab);
        worker.transform.parent = transform;
        worker.transform.localScale = new Vector3(1, 1, 1);
        worker.transform.position = ((Transform)((Building)to).transform).position + ((Building)to).Anchor;
        var wrk = (Worker)worker.GetComponent(typeof(Worker));
        wrk.currentPosition = ((Building)to).ConnectedPoint;
        var list = (UnityScript.Lang.Array)Workers;
        list.Add(wrk);
        Workers = (Worker[])list.ToBuiltin(typeof(Worker));
        wrk.Start();
        return (Worker)worker.GetComponent(typeof(Worker));
    }
    /// <summary>
    /// Rebuilds Workers without the given worker and destroys that worker's fx and object. If the
    /// worker is not in the array, the contents stay the same apart from being rebuilt.
    /// </summary>
    public virtual void  DelWorker(Worker worker)
    {
        var list = new UnityScript.Lang.Array();
        Worker[] workers =Workers;
        int idx = 0;
        while (idx < workers.Length)
        {
            Worker v = workers[idx];
            idx++;
            if (v == worker)
            {
                Destroy(v.fx.gameObject);
                Destroy(v.gameObject);
            }
            else
            {
                list.Add(v);
            }
        }
        Workers = (Worker[])list.ToBuiltin(typeof(Worker));
    }
    /// <summary>
    /// Uses the backing field, so the gryphon is destroyed even when its property would hide it.
    /// </summary>
    public virtual void  DelGryphon()
    {
        if (_MyGryphon)
            Destroy(_MyGryphon.gameObject);
    }
    public virtual void  DelAerin()
    {
        if (MyAerin)
            Destroy(MyAerin.gameObject);
    }
    /// <summary>
    /// Reads _MyHealer instead of MyHealer, so a healer hidden off screen by the getter is still
    /// destroyed.
    /// </summary>
    public virtual void  DelHealer()
    {
        if (_MyHealer)
            Destroy(_MyHealer.gameObject);
    }
    public virtual void  DelMortessa()
    {
        if (MyMortessa)
            Destroy(MyMortessa.gameObject);
    }
    public virtual void  DelShip()
    {
        if (MyShip)
            Destroy(MyShip.gameObject);
    }
    public virtual void  DelTroll()
    {
        if (MyTroll)
            Destroy(MyTroll.gameObject);
    }
    public virtual void  DelEvilAnt()
    {
        if (MyEvilAnt)
            Destroy(MyEvilAnt.gameObject);
    }
    /// <summary>
    /// Returns the first worker in array order whose state is Wait, Idle, GoBackWithoutItem or
    /// Totem, or null when all workers are busy or there are none.
    /// </summary>
    public virtual Worker GetFreeWorker()
    {
        Worker[] workers =Workers;
        int idx = 0;
        while (idx < workers.Length)
        {
            Worker worker = workers[idx];
            idx++;
            if (worker.CurrentState == Worker.UnitState.Wait || worker.CurrentState == Worker.UnitState.Idle || worker.CurrentState == Worker.UnitState.GoBackWithoutItem || worker.CurrentState == Worker.UnitState.Totem)
                return worker;
        }
        return null;
    }
    /// <summary>
    /// Checks whether a unit of the given type can walk to the building. The start point is the
    /// main building's connected point for Worker and Aerin, the gryphon place's for Gryphon, and
    /// the healer place's for Healer. Any other type, or a missing home building, leaves the start
    /// null.
    /// </summary>
    public virtual bool CanRun(Building building, System.Type unit)
    {
        WayPoint spoint = null;
        Building gryphon_building = BuildingsController.instance.GetGryphonPlace();
        Building healer_building = BuildingsController.instance.GetHealerPlace();
        MainBuilding main_building = BuildingsController.instance.GetMainBuilding();
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(unit, typeof(Worker)) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(unit, typeof(Aerin)))
        {
            if (main_building)
                spoint = main_building.ConnectedPoint;
        }
        else
        {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(unit, typeof(Gryphon)) && gryphon_building)
                spoint = gryphon_building.ConnectedPoint;
            else
            {
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(unit, typeof(Healer)) && healer_building)
                    spoint = healer_building.ConnectedPoint;
            }
        }
        WayPoint epoint = building.ConnectedPoint;
        // A target without ConnectedPoint is never reachable.
        if (!epoint)
            return false;
        // Standing on the target point counts as reachable without a path search.
        if (spoint == epoint)
            return true;
        else
        {
            // Reachable means the shortest path has at least two points; for example, [start, end]
            // gives true, while an empty or single-point path gives false. For an unreachable
            // target under the cursor, the broken path is drawn.
            WayPoint[] path = WayPointsController.instance.GetShortestPath(spoint, epoint);
            if (path.Length <= 1)
                if (iUI.instance.CursorOver == building)
                    WayPointsController.instance.DrawBrokenPath(spoint, epoint);
            return path.Length > 1;
        }
    }
    /// <summary>
    /// Level-end coroutine. On its first run it sets the arrow cursor, plays the "stop" cinema,
    /// waits until that ends, and switches all workers, Aerin, the healer and the gryphon to Happy.
    /// It then waits 2.5 seconds before the exit step.
    /// </summary>
    public virtual IEnumerator HappyAnim()
    {
        
        if (!AnimHappy)
        {
            cursor.instance.ActiveCursor = cursor.CursorState.arrow;
            AnimHappy = true;
            CinemaController.instance.Show("stop");
            while (CinemaController.instance.IsPlaying) {
                yield return null;
            }
            Worker[] workers =Workers;
            int idx = 0;
            while (idx < workers.Length)
            {
                Worker worker = workers[idx];
                idx++;
                worker.CurrentState = Worker.UnitState.Happy;
            }
            if (MyAerin)
                MyAerin.CurrentState = Aerin.UnitState.Happy;
            if (MyHealer)
                MyHealer.CurrentState = Healer.UnitState.Happy;
            if (MyGryphon)
                MyGryphon.CurrentState = Gryphon.UnitState.Happy;
            yield return null;
            // Waits one frame, then stops early if a dialogue or cinema has started. AnimHappy
            // stays true in that case, so a later call goes straight to the exit step.
            if (Dialogue.instance.IsShown())
                yield break;
            if (CinemaController.instance.IsPlaying)
                yield break;
            // Time only builds up while windowItem2 is closed; at 60 fps that is about 150 frames
            // with the window closed.
            float tmr = 0;
            while (tmr < 2.5f) {
                if (windowItem2.instance.windowState == WindowState.closed)
                    tmr += Time.deltaTime;
                yield return null;
            }
        }
        // An ice plato in the level takes over with its own Anim coroutine, and Win is not called
        // here.
        NeutralIcePlato iceplato = (NeutralIcePlato)(LevelController.instance.GetComponentInChildren(typeof(NeutralIcePlato)));
        if (iceplato)
        {
            StartCoroutine(iceplato.Anim());
        }
        else
        {
            if (LevelController.instance.WayOut)
            {
                Worker[] exitWorkers =Workers;
                int exitIdx = 0;
                while (exitIdx < exitWorkers.Length)
                {
                    Worker worker = exitWorkers[exitIdx];
                    exitIdx++;
                    worker.GoTo(LevelController.instance.WayOut);
                }
                // Only Aerin's and the healer's GoTo results count; each defaults to false when
                // that unit is missing. If either can reach WayOut, Win is not called here and
                // AnimHappy stays true. The worker and gryphon results are ignored.
                bool wayreachable1 = default(bool);
                if (MyAerin)
                {
                    wayreachable1 = MyAerin.GoTo(LevelController.instance.WayOut);
                }
                bool wayreachable2 = default(bool);
                if (MyHealer)
                {
                    wayreachable2 = MyHealer.GoTo(LevelController.instance.WayOut);
                }
                if (MyGryphon)
                    MyGryphon.GoTo(LevelController.instance.WayOut);
                if (!wayreachable1 && !wayreachable2)
                {
                    GameController.instance.Win();
                    AnimHappy = false;
                }
            }
            else
            {
                // A level with no WayOut is won at once, and the flag is cleared for the next run.
                GameController.instance.Win();
                AnimHappy = false;
            }
        }
        
    }
}
