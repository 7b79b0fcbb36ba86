using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The waypoints of the level's three paths, in walking order, as InitMap reads them from the map.
/// </summary>
public static class Map
{
    public static List<Vector3> mLinePoses;
    public static List<Vector3> mLinePoses2;
    public static List<Vector3> mLinePoses3;
}
