/*
 * Inspector-edited asset holding one level's settings: its tile set, its wall, chest, hazard,
 * enemy and boss prefabs, a cap and a chance for each spawnable kind, and the walker and room
 * values for floor generation.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu puts this type in the editor's Create menu, so each level is a separate asset.
/// </summary>
[CreateAssetMenu]
[System.Serializable]
public class LevelDefinition : ScriptableObject
{
    public TileSetDefinition tileSetDefinition;

    [Header("Wall Prefabs")]
    public GameObject basicWallPrefab;
    public GameObject oobWallPrefab;
    public GameObject trapWallPrefab;

    [Header("Trap Walls")]
    public bool canSpawnTrap;
    public float chanceToSpawnTrap;
    public float objectDistanceFromPlayer;

    public ChestPrefabs chestPrefabs;
    public ChestsToSpawn chests;
    public ChestChances chestChances;

    public HazardPrefabs hazardPrefabs;
    public HazardsToSpawn hazards;
    public HazardChances hazardChances;
    
    public EnemyPrefabs enemyPrefabs;
    public EnemiesToSpawn enemies;
    public EnemyChances enemyChances;

    [Header("Boss")]
    public GameObject bossPrefab;

    // Toggle between the 2 different methods of level generation
    public FloorPlacementCounterType floorPlacementCounterType;

    [Tooltip("Percentage of the level to fill with details.")]
    [Range(0, 1)]
    public float detailTilePercentToFill;

    [Header("Level Generation")]
    [Tooltip("Max amount of walkers that can be spawned")]
    [Range(1, 10)]
    public int maxWalkers = 10;
    [Range(0.1f, 1.0f)]
    public float chanceWalkerChangeDir = 0.33f;
    [Range(0.0f, 1.0f)]
    public float chanceWalkerSpawn = 0.025f;
    [Range(0.0f, 1.0f)]
    public float chanceWalkerDestroy = 0.05f;
    
    /// <summary>
    /// With the default 0.8, the tooltip's rule reads as 80% of the level.
    /// </summary>
    [Tooltip("Percentage of the level to fill. ex. 0.2 == 20%. FloorPlacementCounterType must be set to BY_PERCENT")]
    [Range(0.1f, 1.0f)]
    public float percentToFill = 0.8f;
    [Tooltip("The number of floors to place. FloorPlacementCounterType must be set to BY_FLOORCOUNT")]
    public int numFloorsToPlace = 100;

    [Range(0.0f, 1.0f)]
    public float chanceToSpawnRoom = 0.5f;
    /// <summary>
    /// Only whole values 2 to 5 are offered in the inspector, starting at the smallest.
    /// </summary>
    [Range(2, 5)]
    public int roomDimension = 2;

    [Tooltip("The floors of our level are surrounded by destructible randomBasicWalls (the blocks that are ALMOST completely purple)." +
             " This integer determines the amount of those walls that surround or floor tiles")]
    [Range(1,2)]
    public int basicRandomWallDepth = 1;

    /// <summary>
    /// Per the tooltips, BY_PERCENT pairs with percentToFill and BY_FLOORCOUNT with
    /// numFloorsToPlace.
    /// </summary>
    public enum FloorPlacementCounterType
    {
        BY_PERCENT,
        BY_FLOORCOUNT
    }


    #region Serializable Structs
    /// <summary>
    /// Each struct carries System.Serializable because Unity saves and shows a struct's fields in
    /// the inspector only with it; they appear as nested groups under their field.
    /// </summary>
    [System.Serializable]
    public struct ChestPrefabs
    {
        public GameObject ammoChest;
        public GameObject XPCanister;
        public GameObject weaponChest;
        public GameObject largeWeaponChest;
    }

    [System.Serializable]
    public struct ChestsToSpawn
    {
        /// <summary>
        /// Caps are uint, so the smallest cap is zero and no negative count can be entered.
        /// </summary>
        public uint maxAmmoChestsToSpawn;
        public uint maxXPCanistersToSpawn;
        public uint maxWeaponChestsToSpawn;
        public uint maxLargeWeaponChestsToSpawn;
    }

    [System.Serializable]
    public struct ChestChances
    {
        /// <summary>
        /// Chance fields carry no Range attribute, so the inspector accepts any float for them.
        /// </summary>
        public float ammoChestChance;
        public float XPCanisterChance;
        public float weaponChestChance;
        public float largeWeaponChestChance;
    }

    [System.Serializable]
    public struct HazardPrefabs
    {
        public GameObject explosiveBarrel;

        public GameObject  splodeyCar;
    }

    [System.Serializable]
    public struct HazardsToSpawn
    {
        public uint maxSplodeyCarsToSpawn;
        public uint maxExplosiveBarrelsToSpawn;  
    }

    [System.Serializable]
    public struct HazardChances
    {
        public float explosiveBarrelChance;
        public float splodeyCarChance;
    }


    [System.Serializable]
    public struct EnemyPrefabs
    {
        public GameObject smallEnemy;
        public GameObject mediumEnemy;
        public GameObject largeEnemy;
    }

    [System.Serializable]
    public struct EnemiesToSpawn
    {
        /// <summary>
        /// This distance sits with the enemy caps, not in EnemyChances.
        /// </summary>
        public float enemySpawnDistanceFromPlayer;
        public uint maxSmallEnemiesToSpawn;
        public uint maxMediumEnemiesToSpawn;
        public uint maxLargeEnemiesToSpawn;
    }

    [System.Serializable]
    public struct EnemyChances
    {
        public float sEnemyChance;
        public float mEnemyChance;
        public float lEnemyChance;
    }
    #endregion
}
