// Stand-in for the A* Pathfinding Project's AstarPath component: nothing in this game reads a graph, so scanning builds none.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    // Would rebuild the pathfinding graphs for the current level
    public void Scan() { }
}
