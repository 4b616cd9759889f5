/*
 * Plain record of a cost, a previous WayPoint and a done flag.
 */
using System;
using UnityScript.Lang;

[Serializable]
public struct Vertex
{
    public float cost;
    public WayPoint previous;
    public bool done;
}
