/*
 * Rebuilds the level map in a fixed order: clear the tilemaps and spawned children, pick a level
 * definition, run the drunkard's walk generator over the shared tilemap and map info, then rescan
 * the pathfinding graph. Levels are numbered from 1 and index levelSet at level - 1. CreateNewMap
 * advances to the next level and wraps to the first, while SetLevel(int) jumps straight to a given
 * level. Other scripts, such as the explosion code, fetch the live tilemaps through the Grab
 * methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class LevelGenerator : MonoBehaviour
{
    #region Variables
    [HideInInspector]
    // A copy of our level currently being used
    public LevelDefinition levelDefinition;

    // Dynamic stuff from the level gen (general map things)
    [Space]
    [SerializeField]
    private MapGenerationTileInfo mapTilesAndTileMaps;
    [Space]
    public MiscMapInformation miscMapInformation;
    [Space]

    [SerializeField]
    private DrunkardsWalk drunkardsWalk;

    // A list of our levels to generate
    [SerializeField]
    public List<LevelDefinition> levelSet = new List<LevelDefinition>();

    // The number of the level currently loaded
    private int level = 1;
    #endregion

    private void Start()
    {
        // Starting from 0 makes the first SetLevel call advance to 1, so the first map uses
        // levelSet[0].
        level = 0;
        CreateNewMap();
        FindObjectOfType<MovePlayerOnAwake>().Move();
    }

    public void CreateNewMap()
    {
        ClearTileMaps();
        SetLevel();

        Debug.LogWarning("Loaded: " + levelDefinition.name);

        drunkardsWalk.StartMapGeneration(mapTilesAndTileMaps, miscMapInformation, levelDefinition);

        // Scanning after generation lets the pathfinding graph pick up the newly placed walls and
        // floors.
        miscMapInformation.aStarPath.Scan();
    }

    public void ClearTileMaps()
    {
        if (mapTilesAndTileMaps.groundTileMap != null)
            mapTilesAndTileMaps.groundTileMap.ClearAllTiles();
        if (mapTilesAndTileMaps.wallTileMap != null)
            mapTilesAndTileMaps.wallTileMap.ClearAllTiles();
        if (mapTilesAndTileMaps.detailTileMap != null)
            mapTilesAndTileMaps.detailTileMap.ClearAllTiles();

        // Children of the wall tilemap, the enemy parent and the object parent are all removed, so
        // nothing spawned for the previous map survives.
        Transform wallParent = mapTilesAndTileMaps.wallTileMap.transform;

        DeleteChildren(wallParent);

        Transform enemyParent = miscMapInformation.enemyParent.transform;

        DeleteChildren(enemyParent);

        Transform objectParent = miscMapInformation.objectParent.transform;

        DeleteChildren(objectParent);
    }

    void DeleteChildren(Transform parent)
    {
        // Counting down keeps the remaining indices valid when DestroyImmediate removes a child at
        // once.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            // Destroy is deferred until the end of the frame, so the editor path removes children
            // immediately instead.
            if (Application.isEditor)
            {
                DestroyImmediate(parent.GetChild(i).gameObject);
            }
            else
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }
    }

    private void SetLevel()
    {
        // With three levels, level 3 becomes 4, which exceeds the count and wraps to 1, giving
        // levelSet[0]; an empty levelSet leaves no valid index.
        level += 1;

        if (level > levelSet.Count)
        {
            level = 1;
        }

        levelDefinition = levelSet[level - 1];
    }

    public void SetLevel(int levelNum)
    {
        // Numbers outside 1 to levelSet.Count are ignored, and the current map stays as it is.
        if ((levelNum <= levelSet.Count) && (levelNum > 0))
        {
            level = levelNum;
            ClearTileMaps();

            levelDefinition = levelSet[level - 1];

            Debug.LogWarning("Loaded: " + levelDefinition.name);

            drunkardsWalk.StartMapGeneration(mapTilesAndTileMaps, miscMapInformation, levelDefinition);
            miscMapInformation.aStarPath.Scan();
            // Unlike CreateNewMap, this path calls Move itself, because it is not reached through
            // Start.
            FindObjectOfType<MovePlayerOnAwake>().Move();
        }
    }

    public void ResetLevel()
    {
        SetLevel(1);
    }

    public Tilemap GrabGroundTilemap()
    {
        return mapTilesAndTileMaps.groundTileMap;
    }

    public Tilemap GrabWallTilemap()
    {
        return mapTilesAndTileMaps.wallTileMap;
    }

    public Tilemap GrabDetailTilemap()
    {
        return mapTilesAndTileMaps.detailTileMap;
    }
}

[System.Serializable]
public class MapGenerationTileInfo
{
    [Header("Tilemaps")]
    public Tilemap groundTileMap;
    public Tilemap wallTileMap;
    public Tilemap detailTileMap;
}

[System.Serializable]
public class MiscMapInformation
{
    [Header("Level Settings")]
    public GameObject levelStart;
    public GameObject levelExit;

    [Header("Enemies")]
    public GameObject enemyParent;

    [Header("Objects")]
    public GameObject objectParent;

    [Header("Pathfinding")]
    public AstarPath aStarPath;

    public int levelWidth = 128;
    public int levelHeight = 128;
    public int mapBorderSize = 20;
}
