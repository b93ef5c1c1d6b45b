/*
 * Builds in code a scene the game's scripts can run in: a hidden holder of prefabs, a tile set of
 * blank tiles, three tilemaps, trap walls with flames, enemies, chests and hazards, a level
 * generator with two level definitions, and a player with camera, weapon and aiming. Build creates
 * each part before the parts that point to it. The player comes last, because MovePlayerOnAwake
 * looks up the level generator and its start point as soon as it is added. Fields the Inspector
 * would fill are written through Set and read through Get, which find a field by name on the
 * object's type or any base type.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;

// The host's part: builds in code the scene that Unity would load, with blank placeholder tiles and sprites (no art).
// Fields that the Inspector would set are set here by name.
public class ExampleScene
{
    /// <summary>
    /// Program reads levelGenerator and player after the frames have run, to draw the generated
    /// level and the player's cell.
    /// </summary>
    public LevelGenerator levelGenerator;
    public GameObject player, reticle, weapon, trapWallPrefab, smallEnemyPrefab;

    public static ExampleScene Build()
    {
        var scene = new ExampleScene();

        // Prefabs sit under an inactive holder, so that they never run themselves; their copies do
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        TileSetDefinition tileSet = ScriptableObject.CreateInstance<TileSetDefinition>();
        // One tile of each kind, each with an empty sprite, so the generator has a tile to place
        // for every role but nothing is drawn.
        tileSet.tileMapper = new TileSetDefinition.TileMapping
        {
            floors = new[] { Blank<Tile>("Floor") },
            wallShadows = new[] { Blank<Tile>("Wall Shadow") },
            details = new[] { Blank<Tile>("Detail") },
            basicWall = Blank<Tile>("Wall"),
            underWallTile = Blank<Tile>("Under Wall"),
            trapWall = Blank<Tile>("Trap Wall"),
            basicRandomWall = Blank<RandomTile>("Random Wall")
        };

        var grid = new GameObject("Grid");
        Tilemap ground = Child(grid, "Ground").AddComponent<Tilemap>();
        // Only the wall tilemap is tagged and layered Wall and gets a TilemapCollider2D; Wall is
        // one of the two layers in the weapon's and the aim's masks set further down.
        GameObject wallTilemap = Child(grid, "Walls", "Wall", "Wall");
        Tilemap walls = wallTilemap.AddComponent<Tilemap>();
        wallTilemap.AddComponent<TilemapCollider2D>();
        Tilemap details = Child(grid, "Details").AddComponent<Tilemap>();

        GameObject basicWall = Child(prefabs, "Basic Wall", "Wall", "Wall", sprite: true);
        GameObject oobWall = Child(prefabs, "Out Of Bounds Wall", "Wall", "Wall", sprite: true);
        scene.trapWallPrefab = Child(prefabs, "Trap Wall", "Wall", "Wall", sprite: true);
        FlameParticles flames = scene.trapWallPrefab.AddComponent<FlameParticles>();
        // Paired by index with flameOffsets: flamesRight sits one unit right of the trap wall,
        // flamesLeft one left, flamesAbove one up and flamesBelow one down.
        string[] flameNames = { "flamesRight", "flamesLeft", "flamesAbove", "flamesBelow" };
        Vector3[] flameOffsets = { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, -1, 0) };
        for (int i = 0; i < 4; i++)
        {
            GameObject flame = Child(scene.trapWallPrefab, flameNames[i]);
            flame.transform.localPosition = flameOffsets[i];
            // Each flame child's ParticleSystem goes into the FlameParticles field of the same
            // name, and that child also gets its own ParticleDamage.
            Set(flames, flameNames[i], flame.AddComponent<ParticleSystem>());
            flame.AddComponent<ParticleDamage>();
        }

        // Health and collider side grow together: 20 health in a 0.6 box, 40 in 0.8 and 80 in a
        // full-unit box; only the small enemy's prefab is kept on the scene.
        scene.smallEnemyPrefab = Enemy(prefabs, "Small Enemy", 20, 0.6f);
        GameObject mediumEnemy = Enemy(prefabs, "Medium Enemy", 40, 0.8f);
        GameObject largeEnemy = Enemy(prefabs, "Large Enemy", 80, 1f);

        // These chest and hazard prefab sets are shared, not copied, by both level definitions
        // built below.
        var chests = new LevelDefinition.ChestPrefabs
        {
            ammoChest = Child(prefabs, "Ammo Chest", sprite: true),
            XPCanister = Child(prefabs, "XP Canister", sprite: true),
            weaponChest = Child(prefabs, "Weapon Chest", sprite: true),
            largeWeaponChest = Child(prefabs, "Large Weapon Chest", sprite: true)
        };
        var hazards = new LevelDefinition.HazardPrefabs
        {
            explosiveBarrel = Child(prefabs, "Explosive Barrel", sprite: true),
            splodeyCar = Child(prefabs, "Splodey Car", sprite: true)
        };
        // The splodey car's explosion reaches 3 units and the barrel's 2.
        Set(hazards.explosiveBarrel.AddComponent<Explode>(), "explosionRadius", 2f);
        Set(hazards.splodeyCar.AddComponent<Explode>(), "explosionRadius", 3f);

        var levelGeneratorObject = new GameObject("Level Generator");
        scene.levelGenerator = levelGeneratorObject.AddComponent<LevelGenerator>();
        // mapTilesAndTileMaps is fetched by name through Get, and the three tilemaps are assigned
        // into the object it returns.
        var tilemaps = (MapGenerationTileInfo)Get(scene.levelGenerator, "mapTilesAndTileMaps");
        tilemaps.groundTileMap = ground;
        tilemaps.wallTileMap = walls;
        tilemaps.detailTileMap = details;
        MiscMapInformation info = scene.levelGenerator.miscMapInformation;
        // The start and exit markers and the two parents are plain empty game objects; Program
        // lists the children of enemyParent and objectParent to draw enemies and objects.
        info.levelStart = new GameObject("Level Start");
        info.levelExit = new GameObject("Level Exit");
        info.enemyParent = new GameObject("Enemies");
        info.objectParent = new GameObject("Objects");
        info.aStarPath = new GameObject("A*").AddComponent<AstarPath>();
        // Program prints exactly levelWidth by levelHeight cells, so a 64 by 40 level gives 40
        // lines of 64 characters.
        info.levelWidth = 64;
        info.levelHeight = 40;
        info.mapBorderSize = 6;

        // Builds two level definitions that differ only in name and floor counter type, and adds
        // them to levelSet in order, Level 1 first.
        for (int number = 1; number <= 2; number++)
        {
            LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
            level.name = "Level " + number;
            level.tileSetDefinition = tileSet;
            level.basicWallPrefab = basicWall;
            level.oobWallPrefab = oobWall;
            level.trapWallPrefab = scene.trapWallPrefab;
            level.canSpawnTrap = true;
            level.chanceToSpawnTrap = 0.03f;
            level.objectDistanceFromPlayer = 3;
            level.chestPrefabs = chests;
            level.chests = new LevelDefinition.ChestsToSpawn { maxAmmoChestsToSpawn = 1, maxXPCanistersToSpawn = 2, maxWeaponChestsToSpawn = 1 };
            level.chestChances = new LevelDefinition.ChestChances { ammoChestChance = 1, XPCanisterChance = 1, weaponChestChance = 0.5f };
            level.hazardPrefabs = hazards;
            level.hazards = new LevelDefinition.HazardsToSpawn { maxExplosiveBarrelsToSpawn = 3, maxSplodeyCarsToSpawn = 1 };
            level.hazardChances = new LevelDefinition.HazardChances { explosiveBarrelChance = 1, splodeyCarChance = 1 };
            level.enemyPrefabs = new LevelDefinition.EnemyPrefabs { smallEnemy = scene.smallEnemyPrefab, mediumEnemy = mediumEnemy, largeEnemy = largeEnemy };
            level.enemies = new LevelDefinition.EnemiesToSpawn { enemySpawnDistanceFromPlayer = 5, maxSmallEnemiesToSpawn = 4, maxMediumEnemiesToSpawn = 2, maxLargeEnemiesToSpawn = 1 };
            level.enemyChances = new LevelDefinition.EnemyChances { sEnemyChance = 1, mEnemyChance = 1, lEnemyChance = 1 };
            level.detailTilePercentToFill = 0.1f;
            // Level 1 counts its floors, level 2 fills a part of the map
            level.floorPlacementCounterType = number == 1 ? LevelDefinition.FloorPlacementCounterType.BY_FLOORCOUNT : LevelDefinition.FloorPlacementCounterType.BY_PERCENT;
            level.numFloorsToPlace = 500;
            level.percentToFill = 0.3f;
            scene.levelGenerator.levelSet.Add(level);
        }

        // The player, after the level generator, which MovePlayerOnAwake looks for
        scene.player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        scene.player.AddComponent<PlayerInputController>();
        scene.player.AddComponent<Rigidbody2D>();
        scene.player.AddComponent<EntityMovement>();
        // Two steps: Get fetches the object held in PlayerMovement's baseMovementSpeed field, then
        // Set writes 5 into that object's baseValue field. BuffableFloat stores its base value in
        // a field of that name.
        Set(Get(scene.player.AddComponent<PlayerMovement>(), "baseMovementSpeed"), "baseValue", 5f);
        // The camera is a child of the player, 10 units back on z, and is tagged MainCamera, the
        // tag Camera.main looks for.
        GameObject camera = Child(scene.player, "Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // The reticle is a top-level object rather than a child of the player, so it does not move
        // with the player.
        scene.reticle = new GameObject("Reticle");
        scene.reticle.AddComponent<SpriteRenderer>();
        scene.weapon = Child(scene.player, "Weapon", sprite: true);
        HitscanWeapon gun = scene.weapon.AddComponent<HitscanWeapon>();
        // A fresh WeaponDefinition keeps its defaults: Assault ammo, 10 damage and 0.25 s between
        // shots. At that damage a small enemy (20 health) falls in two hits and a large one (80)
        // in eight.
        Set(gun, "weaponDefinition", ScriptableObject.CreateInstance<WeaponDefinition>());
        // The mask ORs the bits of the Wall and Enemy layers, so objects on other layers, the
        // player's own included, are left out of the shot's raycast.
        Set(gun, "hitMask", (LayerMask)LayerMask.GetMask("Wall", "Enemy"));
        PlayerAimingAndShooting aiming = scene.player.AddComponent<PlayerAimingAndShooting>();
        // The visible body is a separate Sprite child, and its SpriteRenderer is handed to aiming
        // as playerView; the Weapon child has a renderer of its own.
        Set(aiming, "playerView", Child(scene.player, "Sprite", sprite: true).GetComponent<SpriteRenderer>());
        Set(aiming, "currentWeapon", scene.weapon);
        Set(aiming, "_Reticle", scene.reticle);
        Set(aiming, "_AimLineRenderer", Child(scene.player, "Aim Line").AddComponent<LineRenderer>());
        Set(aiming, "aimCollisionMask", (LayerMask)LayerMask.GetMask("Wall", "Enemy"));
        Set(aiming, "needToAim", true);
        // The inventory's primary weapon is the same HitscanWeapon component that sits on the
        // Weapon object given to aiming as currentWeapon.
        scene.player.AddComponent<PlayerInventory>().primaryWeaponInterface = gun;
        scene.player.AddComponent<EntityHealth>();
        scene.player.AddComponent<MovePlayerOnAwake>();
        // A 0.8 square, a little under the size of one cell.
        scene.player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        return scene;
    }

    /// <summary>
    /// Creates a tile asset of type T whose sprite holds no texture, so the tile can be placed and
    /// looked up but shows nothing.
    /// </summary>
    static T Blank<T>(string name) where T : Tile
    {
        T tile = ScriptableObject.CreateInstance<T>();
        tile.name = name;
        tile.sprite = new Sprite { name = "Blank" };
        return tile;
    }

    /// <summary>
    /// SetParent with false keeps the local position at zero, so the child starts exactly where its
    /// parent is. The layer name is turned into its number through LayerMask.NameToLayer.
    /// </summary>
    static GameObject Child(GameObject parent, string name, string tag = "Untagged", string layer = "Default", bool sprite = false)
    {
        var child = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        child.transform.SetParent(parent.transform, false);
        if (sprite)
            child.AddComponent<SpriteRenderer>();
        return child;
    }

    /// <summary>
    /// An enemy prefab is tagged and layered Enemy and has a sprite, the given health and a square
    /// box collider whose side is size.
    /// </summary>
    static GameObject Enemy(GameObject prefabs, string name, float health, float size)
    {
        GameObject enemy = Child(prefabs, name, "Enemy", "Enemy", sprite: true);
        enemy.AddComponent<EntityHealth>().health = health;
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return enemy;
    }

    /// <summary>
    /// GetField without DeclaredOnly still leaves out the private fields of base classes, so the
    /// search steps to BaseType one level at a time. A name that no type in the chain declares runs
    /// past object and ends in a NullReferenceException.
    /// </summary>
    static FieldInfo Field(System.Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);

    // Reads a field as the Inspector would
    public static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

    // Sets a field as the Inspector would
    public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);
}
