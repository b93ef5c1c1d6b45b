// Stand-in for the A* Pathfinding Project's AstarPath component: nothing in this game reads a graph, so scanning builds none
// and only tells OnPostScan.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    // Called after each scan
    public static System.Action<AstarPath> OnPostScan;

    // Would rebuild the pathfinding graphs for the current level
    public void Scan()
    {
        OnPostScan?.Invoke(this);
    }
}
