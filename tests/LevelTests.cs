using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class LevelTests
{
    static List<Transform> Children(GameObject parent) => parent.transform.Cast<Transform>().ToList();

    static Vector3Int Cell(Vector3 position) => new Vector3Int(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), 0);

    static int CountTiles(Tilemap map, MiscMapInformation info)
    {
        int count = 0;
        for (int x = 0; x < info.levelWidth; x++)
            for (int y = 0; y < info.levelHeight; y++)
                count += map.GetTile(new Vector3Int(x, y, 0)) != null ? 1 : 0;
        return count;
    }

    [Fact]
    public void StartBuildsLevelOneWithItsWallsShadowsEnemiesAndObjectsAndPutsThePlayerOnItsStart()
    {
        ExampleScene scene = Play.Start();
        LevelGenerator generator = scene.levelGenerator;
        MiscMapInformation info = generator.miscMapInformation;
        Tilemap ground = generator.GrabGroundTilemap(), walls = generator.GrabWallTilemap(), details = generator.GrabDetailTilemap();

        Assert.Equal("Level 1", generator.levelDefinition.name);
        Assert.InRange(CountTiles(ground, info), generator.levelDefinition.numFloorsToPlace - 3, generator.levelDefinition.numFloorsToPlace + 100);
        Assert.Equal(info.levelWidth * info.levelHeight, CountTiles(ground, info) + CountTiles(walls, info));

        List<Transform> wallObjects = Children(walls.gameObject);
        Assert.NotEmpty(wallObjects);
        Assert.All(wallObjects, wall => Assert.NotNull(walls.GetTile(Cell(wall.position))));
        Assert.Contains(wallObjects, wall => wall.name.StartsWith("Wall(trap)"));

        Tile shadow = generator.levelDefinition.tileSetDefinition.tileMapper.wallShadows[0];
        var shadowCells = Enumerable.Range(0, info.levelWidth * info.levelHeight)
            .Select(i => new Vector3Int(i % info.levelWidth, i / info.levelWidth, 0)).Where(cell => details.GetTile(cell) == shadow).ToList();
        Assert.NotEmpty(shadowCells);
        Assert.All(shadowCells, cell => Assert.NotNull(walls.GetTile(new Vector3Int(cell.x, cell.y + 1, 0))));

        Assert.NotEmpty(Children(info.enemyParent));
        Assert.Contains(Children(info.objectParent), obj => obj.name.StartsWith("Explosive Barrel"));
        Assert.All(Children(info.enemyParent).Concat(Children(info.objectParent)), spawned => Assert.NotNull(ground.GetTile(Cell(spawned.position))));

        Assert.Equal(info.levelStart.transform.position, scene.player.transform.position);
        Assert.NotNull(ground.GetTile(Cell(scene.player.transform.position)));
    }

    [Fact]
    public void CreateNewMapClearsTheLevelAndBuildsTheNextOneThenTheFirstAgain()
    {
        ExampleScene scene = Play.Start();
        LevelGenerator generator = scene.levelGenerator;
        MiscMapInformation info = generator.miscMapInformation;
        List<Transform> levelOne = Children(generator.GrabWallTilemap().gameObject).Concat(Children(info.enemyParent)).Concat(Children(info.objectParent)).ToList();

        generator.CreateNewMap();
        Play.Run(1);

        Assert.Equal("Level 2", generator.levelDefinition.name);
        Assert.All(levelOne, old => Assert.True(old == null));
        Assert.NotEmpty(Children(generator.GrabWallTilemap().gameObject));
        Assert.NotEmpty(Children(info.enemyParent));
        float floors = generator.levelDefinition.percentToFill * info.levelWidth * info.levelHeight;
        Assert.InRange(CountTiles(generator.GrabGroundTilemap(), info), floors - 4, floors + 100);

        generator.CreateNewMap();
        Assert.Equal("Level 1", generator.levelDefinition.name);
    }

    [Fact]
    public void SetLevelBuildsTheChosenLevelAndMovesThePlayerIgnoringNumbersOutsideTheSet()
    {
        ExampleScene scene = Play.Start();
        LevelGenerator generator = scene.levelGenerator;
        Transform levelStart = generator.miscMapInformation.levelStart.transform;

        int scans = 0;
        AstarPath.OnPostScan += _ => scans++;

        generator.SetLevel(2);
        Play.Run(1);
        Assert.Equal("Level 2", generator.levelDefinition.name);
        Assert.Equal(1, scans);
        Assert.Equal(levelStart.position, scene.player.transform.position);
        Assert.NotNull(generator.GrabGroundTilemap().GetTile(Cell(scene.player.transform.position)));
        int wallObjects = generator.GrabWallTilemap().transform.childCount;

        generator.SetLevel(0);
        generator.SetLevel(3);
        Play.Run(1);
        Assert.Equal("Level 2", generator.levelDefinition.name);
        Assert.Equal(wallObjects, generator.GrabWallTilemap().transform.childCount);

        generator.ResetLevel();
        Assert.Equal("Level 1", generator.levelDefinition.name);
        Assert.Equal(2, scans);
    }

    [Fact]
    public void AmmoChestsSpawnOnlyAtTheLevelsOwnPlacesAndStopWhenThoseRunOut()
    {
        ExampleScene scene = Play.Start();
        LevelGenerator generator = scene.levelGenerator;
        List<Vector3> AmmoChests() => Children(generator.miscMapInformation.objectParent).Where(obj => obj.name.StartsWith("Ammo Chest")).Select(chest => chest.position).ToList();
        Assert.Single(AmmoChests());

        // Level 2's walkers never die, so it has no ammo chest places, whatever level 1 left
        generator.levelSet[1].chanceWalkerDestroy = 0;
        generator.CreateNewMap();
        Play.Run(1);
        Assert.Empty(AmmoChests());

        // Level 1 rolls more ammo chests than it has places
        generator.levelSet[0].chests.maxAmmoChestsToSpawn = 40;
        generator.CreateNewMap();
        Play.Run(1);
        List<Vector3> ammoChests = AmmoChests();
        Assert.InRange(ammoChests.Count, 1, 39);
        Assert.Equal(ammoChests.Count, ammoChests.Distinct().Count());
    }

    [Fact]
    public void ExplosionDestroysTheWallsWithinItsRadiusAndLaysTheUnderWallTile()
    {
        ExampleScene scene = Play.Start();
        Play.Run(1);
        LevelGenerator generator = scene.levelGenerator;
        Tilemap ground = generator.GrabGroundTilemap(), walls = generator.GrabWallTilemap(), details = generator.GrabDetailTilemap();
        List<Transform> wallObjects = Children(walls.gameObject);
        const float radius = 2;
        bool Near(Transform wall, Explode barrel) => Vector2.Distance(wall.position, barrel.transform.position) <= radius;
        Explode barrel = Children(generator.miscMapInformation.objectParent).Where(obj => obj.name.StartsWith("Explosive Barrel"))
            .Select(obj => obj.GetComponent<Explode>()).First(candidate => wallObjects.Any(wall => Near(wall, candidate)));
        List<Transform> inside = wallObjects.Where(wall => Near(wall, barrel)).ToList();
        List<Transform> outside = wallObjects.Except(inside).ToList();
        List<Vector3Int> cells = inside.Select(wall => Cell(wall.position)).ToList();
        int explosions = 0;
        barrel.events.onExplosion.AddListener(() => explosions++);

        barrel.Explosion();
        Play.Run(1);

        Assert.Equal(1, explosions);
        Assert.All(inside, wall => Assert.True(wall == null));
        Assert.All(outside, wall => Assert.True(wall != null));
        Tile underWall = generator.levelDefinition.tileSetDefinition.tileMapper.underWallTile;
        Assert.All(cells, cell =>
        {
            Assert.Null(walls.GetTile(cell));
            Assert.Same(underWall, ground.GetTile(cell));
            Assert.Null(details.GetTile(cell - Vector3Int.up));
        });
    }

    [Fact]
    public void LevelWithoutADetailTilemapIsBuiltAndItsWallsExplode()
    {
        ExampleScene scene = Play.Start(s => ((MapGenerationTileInfo)ExampleScene.Get(s.levelGenerator, "mapTilesAndTileMaps")).detailTileMap = null);
        Play.Run(1);
        LevelGenerator generator = scene.levelGenerator;
        Transform wall = Children(generator.GrabWallTilemap().gameObject).First();
        Explode barrel = Children(generator.miscMapInformation.objectParent).Select(obj => obj.GetComponent<Explode>()).First(explode => explode != null);
        barrel.transform.position = wall.position;

        barrel.Explosion();
        Play.Run(1);

        Assert.True(wall == null);
    }
}
