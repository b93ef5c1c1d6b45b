using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
public class DrunkardsWalk
{
    // map of grid coordinates to level tiles
    public LevelTile[,] grid;

    // map of all of the enemies that will spawn in this level
    Dictionary<string, float> enemyDictionary;

    // map of all of the chests that will spawn in this level
    Dictionary<string, float> chestDictionary;

    // map of all the hazards that will spawn in this level
    Dictionary<string, float> hazardDictionary;

    // a list of RandomWalker structs. Each tstep, the walker decides randomly to change its direction or attempt to spawn more walkers.
    // This will stop when there are 0 walkers in the list.
    List<RandomWalker> walkers;

    // used to have all the tile maps and other tiles being used by the level
    private MapGenerationTileInfo tilesAndTileMaps;

    // the overall information of the level
    private MiscMapInformation mapInfo;

    // the LevelDefinition that defines all of the possible enemies that can be spawned
    private LevelDefinition levelDef;

    // where the player will start.
    private Vector3 playerStartPoint;

    private List<Vector2> weaponChestSpawns = new List<Vector2>();
    private List<Vector2> ammoChestSpawns = new List<Vector2>();

    [Tooltip("Max steps that can be taken. Essentially a failsafe if something goes wrong during floor gneeration.")]
    public int iterationSteps = 100000;

    // Called only by LevelGenerator.cs, used to start the methods and build the map by procedural drunkard's walk generation
    public void StartMapGeneration(MapGenerationTileInfo mapTilesAndTileMaps, MiscMapInformation miscMapInformation,
        LevelDefinition levelDefinition)
    {
        // Fresh dictionaries each run are required because the Determine methods use Add, which
        // throws if a key already exists.
        enemyDictionary = new Dictionary<string, float>();
        chestDictionary = new Dictionary<string, float>();
        hazardDictionary = new Dictionary<string, float>();
        // The candidate lists live on the instance, so they are cleared here to keep spots from a
        // previous map out of this one.
        weaponChestSpawns.Clear();
        ammoChestSpawns.Clear();
        tilesAndTileMaps = mapTilesAndTileMaps;
        mapInfo = miscMapInformation;
        levelDef = levelDefinition;
        GenerateMapDrunkinly();
    }

    /// <summary>
    /// Generates the maps by the drunkard's walk algorithm. 
    /// The walk starts near the center of the grid and the walker goes around making floors and then adds walls afterwards.
    /// </summary>
    void GenerateMapDrunkinly()
    {
        // Order matters. Walls are derived from the finished floors, and single walls are removed
        // before tiles are drawn. Spawns run last because they test the final grid for floor.
        Setup();
        CreateFloors();
        CreateWalls();
        RemoveSingleWalls();
        SpawnLevel();
        SpawnPlayerStart();
        SpawnEnemy(levelDef);
        SpawnObject(levelDef);
    }

        
    /// <summary>
    /// Adds grid coordinates in between min value and max value(in this case the width and height) to the grid with a tile type of empty and 
    /// sets a walker near the middle of the grid.
    /// </summary>
    void Setup()
    {
        grid = new LevelTile[mapInfo.levelWidth, mapInfo.levelHeight];

        // Cells this loop does not reach keep default(LevelTile). That is also empty, because
        // empty is the first enum member.
        for (int i = 0; i < mapInfo.levelWidth - 1; i++)
        {
            for (int j = 0; j < mapInfo.levelHeight - 1; j++)
            {
                grid[i, j] = LevelTile.empty;
            }
        }

        Vector2 walkerCenter = GetRandomCenterPosition();
        // Snap the start down to even coordinates. For example, 37.5 has remainder 1.5 and becomes
        // 36, and 33 becomes 32. Odd level sizes give half-tile centres, so this also clears the
        // fraction.
        walkerCenter.x -= walkerCenter.x % 2f;
        walkerCenter.y -= walkerCenter.y % 2f;
        playerStartPoint = walkerCenter;
        walkers = new List<RandomWalker>();
        RandomWalker walker = new RandomWalker();
        walker.dir = RandomDirection();        
        walker.pos = walkerCenter;
        // The 2x2 player start block covers x-1..x and y-1..y, so the first walker begins on the
        // row just above it rather than inside it.
        walker.pos.y++;
        walkers.Add(walker);        
    }

    /// <summary>
    /// This is the core method for the drunkard's walk level generation algorithm. It will continuously attempt to place floor tiles 
    /// at random locations around the level until the iterationSteps variable is reached or the floor count condition of the level is met.
    /// </summary>
    void CreateFloors()
    {
        int iterations = 0;
        int floorTileCount = 0;
        bool complete = false;

        // Marks the four start cells as playerStart and counts them toward the fill target before
        // any walker moves.
        PlacePlayerStart(ref floorTileCount);


        do
        {            
            foreach (RandomWalker thisWalker in walkers)
            {
                if (Random.value < levelDef.chanceToSpawnRoom)
                {
                    // The room is a roomDimension square with the walker at its bottom-left
                    // corner. With roomDimension 3 it covers pos..pos+2 on each axis.
                    SpawnRoom((int)thisWalker.pos.x, (int)thisWalker.pos.y, ref floorTileCount);
                }
                else
                {
                    PlaceFloor((int)thisWalker.pos.x, (int)thisWalker.pos.y, ref floorTileCount);
                }
            }

            // At most one walker is removed per step. The break is needed because RemoveAt shifts
            // the later indices. The Count > 1 test keeps at least one walker alive, so the walk
            // never runs out of walkers.
            for (int i = 0; i < walkers.Count; i++)
            {
                // small chance to destroy a walker that isnt the only walker alive, and if so, then spawn a small weapon chest area
                if (Random.value < levelDef.chanceWalkerDestroy && walkers.Count > 1)
                {
                    // A removed walker's cell becomes an ammo chest candidate only if it is floor.
                    if (ValidPlacement(walkers[i].pos, 0, LevelTile.floor))
                    {
                        ammoChestSpawns.Add(walkers[i].pos);
                    }

                    walkers.RemoveAt(i);
                    break;
                }
            }

            // Only a full 180 degree reversal records a weapon chest candidate. A 90 degree turn
            // or picking the same direction records nothing.
            for (int i = 0; i < walkers.Count; i++)
            {
                // small chance to change the walker's direction and after, spawn a larger weapon chest area if there is a dead end in the walker's path
                if (Random.value < levelDef.chanceWalkerChangeDir)
                {
                    // RandomWalker is a struct, so this is a copy and must be written back into
                    // the list.
                    RandomWalker thisWalker = walkers[i];

                    var previousDir = thisWalker.dir;
                    thisWalker.dir = RandomDirection();

                    if (previousDir == Vector2.down && thisWalker.dir == Vector2.up)
                    {
                        AddWeaponChestSpawn(thisWalker);
                    }
                    else if (previousDir == Vector2.up && thisWalker.dir == Vector2.down)
                    {
                        AddWeaponChestSpawn(thisWalker);
                    }
                    else if (previousDir == Vector2.right && thisWalker.dir == Vector2.left)
                    {
                        AddWeaponChestSpawn(thisWalker);
                    }
                    else if (previousDir == Vector2.left && thisWalker.dir == Vector2.right)
                    {
                        AddWeaponChestSpawn(thisWalker);
                    }

                    walkers[i] = thisWalker;
                }
            }                        
            
            // Count is re-read on each pass, so walkers added in this loop also get a spawn roll
            // this step. maxWalkers caps the total.
            for (int i = 0; i < walkers.Count; i++)
            {
                // small chance to spawn a new walker at the position of current walker (up to the maximum amount of walkers at any one time)
                if (Random.value < levelDef.chanceWalkerSpawn && walkers.Count < levelDef.maxWalkers)
                {
                    RandomWalker thisWalker = new RandomWalker();
                    thisWalker.dir = RandomDirection();
                    // The new walker starts on its parent's cell with its own random direction.
                    thisWalker.pos = walkers[i].pos;
                    walkers.Add(thisWalker);
                }
            }

            // This runs after the random direction changes and before the step, so a walker at the
            // edge is always steered away whatever it rolled.
            WalkerAvoidGridBorder();


            // Every walker steps exactly one tile per iteration, after floors for its old cell
            // were placed.
            for (int i = 0; i < walkers.Count; i++)
            {
                RandomWalker thisWalker = walkers[i];
                // step walker in current direction
                thisWalker.pos += thisWalker.dir;
                walkers[i] = thisWalker;
            }

            switch (levelDef.floorPlacementCounterType)
            {
                case LevelDefinition.FloorPlacementCounterType.BY_PERCENT: //by percentage of level size
                    // The cast avoids integer division. grid.Length is width times height, so
                    // 100x100 with percentToFill 0.4 stops once more than 4000 tiles are counted,
                    // including the four start tiles.
                    if ((float)floorTileCount / grid.Length > levelDef.percentToFill)
                    { complete = true; }
                    break;

                case LevelDefinition.FloorPlacementCounterType.BY_FLOORCOUNT: //by floor count
                    if ((floorTileCount > levelDef.numFloorsToPlace))
                    { complete = true; }
                    break;                
            }

            // A hard cap so the loop ends even if the fill target can never be reached. With the
            // default 100000 this is at most 100000 walker steps.
            if (++iterations > iterationSteps)
            { complete = true; }

        } while (complete == false);
    }

    /// <summary>
    /// Attempt to spawn a weapon chest area at a given spot.
    /// </summary>
    /// <param name="thisWalker">The walker that is being used to check for the spawn.</param>
    void AddWeaponChestSpawn(RandomWalker thisWalker)
    {
        if (ValidPlacement(thisWalker.pos, 0, LevelTile.floor))
        {
            weaponChestSpawns.Add(thisWalker.pos);
        }
    }

    void SpawnRoom(int walkerX, int walkerY, ref int floorTileCount)
    {
        for (int x = 0; x < levelDef.roomDimension; x++)
        {
            for (int y = 0; y < levelDef.roomDimension; y++)
            {
                // Room cells can reach past the walker's border range, so each cell is checked
                // against the grid bounds.
                if (PointWithinLevelBounds(walkerX + x, walkerY + y))
                {
                    PlaceFloor(walkerX + x, walkerY + y, ref floorTileCount);
                }
            }
        }
    }

    /// <summary>
    /// Places a floor tile given the coordinates of where to place it.
    /// </summary>
    /// <param name="walkerX">The walker's X coordinate.</param>
    /// <param name="walkerY">The walker's Y coordinate.</param>
    /// <param name="floorTileCount">The tile count variable that it currently being used to track the floors spawned.</param>
    void PlaceFloor(int walkerX, int walkerY, ref int floorTileCount)
    {        
        // No bounds check is done here. Callers must pass in-grid cells: SpawnRoom filters its
        // cells, and walker positions are held inside the border by WalkerAvoidGridBorder.
        if (grid[walkerX, walkerY] != LevelTile.floor)
        {
            // Any tile that is not already floor becomes floor and is counted, and that includes a
            // playerStart tile.
            grid[walkerX, walkerY] = LevelTile.floor;
            floorTileCount++;
        }
    }

    void PlacePlayerStart(ref int floorTileCount)
    {
        // The loops run from -1 to 0, so the block covers x-1..x and y-1..y. The start point must
        // be at least one tile from the left and bottom edges, because no bounds check is done.
        for (int x = -1; x < 1; x++)
        {
            for (int y = -1; y < 1; y++)
            {
                grid[(int)playerStartPoint.x + x, (int)playerStartPoint.y + y] = LevelTile.playerStart;
                floorTileCount++;
            }
        }
    }

    void WalkerAvoidGridBorder()
    {
        for (int i = 0; i < walkers.Count; i++)
        {
            RandomWalker thisWalker = walkers[i];

            // if walker has touched the bottom border of the grid, reverse its direction to go up and do the same for the other 3 sides
            if (thisWalker.pos.y - 1 < mapInfo.mapBorderSize)
            {
                thisWalker.dir = Vector2.up;
            }
            else if (thisWalker.pos.y + 1 > mapInfo.levelHeight - mapInfo.mapBorderSize - 1)
            {
                thisWalker.dir = Vector2.down;
            }
            
            // The horizontal check runs second, so at a corner it overrides the vertical one. The
            // walker then slides along that edge, which keeps it in range. With levelHeight 50 and
            // mapBorderSize 3, y stays within 3..46.
            if (thisWalker.pos.x - 1 < mapInfo.mapBorderSize)
            {
                thisWalker.dir = Vector2.right;
            }
            else if (thisWalker.pos.x + 1 > mapInfo.levelWidth - mapInfo.mapBorderSize - 1)
            {
                thisWalker.dir = Vector2.left;
            }

            walkers[i] = thisWalker;
        }
    }

    void WalkerAvoidPlayerStartPoint()
    {
        for (int i = 0; i < walkers.Count; i++)
        {
            RandomWalker thisWalker = walkers[i];
            Vector2 vec2InFront = thisWalker.pos + (thisWalker.dir * 2);
            
            if  (grid[(int)vec2InFront.x, (int)vec2InFront.y] == LevelTile.playerStart)
            {
                TurnWalkerAround(ref thisWalker);
            }

            walkers[i] = thisWalker;
        }
    }

    /// <summary>
    /// Takes the current grid of floors by Drunkard's Walk procedural generation and fills in an empty tile with a wall tile if not a floor.
    /// </summary>
    void CreateWalls()
    {
        for (int x = 0; x < mapInfo.levelWidth; x++)
        {
            for (int y = 0; y < mapInfo.levelHeight; y++)
            {
                // Everything the walk did not touch becomes wall, including the whole border band.
                if(grid[x, y] != LevelTile.floor && grid[x, y] != LevelTile.playerStart)
                {
                    grid[x, y] = LevelTile.wall;
                }                
            }
        }
    }

    /// <summary>
    /// Remove any single wall tiles that are completely surrounded by floors.
    /// </summary>
    void RemoveSingleWalls()
    {
        for (int x = 0; x < mapInfo.levelWidth - 1; x++)
        {
            for (int y = 0; y < mapInfo.levelHeight - 1; y++)
            {
                if (grid[x, y] == LevelTile.wall)
                {
                    bool surroundedByFloors = true;

                    for (int checkX = -1; checkX <= 1; checkX++)
                    {
                        for (int checkY = -1; checkY <= 1; checkY++)
                        {
                            if (x + checkX >= 0 && x + checkX <= mapInfo.levelWidth - 1)
                            {
                                if (y + checkY >= 0 && y + checkY <= mapInfo.levelHeight - 1)
                                {
                                    // Only the four orthogonal neighbours are tested, and
                                    // diagonals are ignored. Neighbours outside the grid are
                                    // skipped, so they never keep a wall.
                                    if (checkX == 0 || checkY == 0)
                                    {
                                        if (!(checkX == 0 && checkY == 0))
                                        {
                                            // If any surrounding tile isn't part of the walkway, the wall tile will not be removed and will remain as a localized single tile wall.
                                            if (grid[x + checkX, y + checkY] != LevelTile.floor
                                                && grid[x + checkX, y + checkY] != LevelTile.playerStart)
                                            {
                                                surroundedByFloors = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The change is applied in place. A wall cleared here counts as floor for
                    // walls scanned after it.
                    if (surroundedByFloors)
                    {
                        grid[x, y] = LevelTile.floor;
                    }
                }
            }
        }
    }

    void SpawnLevel()
    {
        for (int x = 0; x < mapInfo.levelWidth; x++)
        {
            for (int y = 0; y < mapInfo.levelHeight; y++)
            {
                switch (grid[x, y])
                {
                    case LevelTile.floor:
                    case LevelTile.playerStart:
                        Vector3Int vec = new Vector3Int(x, y, 0);
                        var floorTileArray = levelDef.tileSetDefinition.tileMapper.floors;
                        // Random.Range with ints excludes the max, so the index is always
                        // 0..Length-1.
                        tilesAndTileMaps.groundTileMap.SetTile(vec, floorTileArray[Random.Range(0, floorTileArray.Length)]);
                        if (tilesAndTileMaps.detailTileMap != null && Random.value <= levelDef.detailTilePercentToFill)
                        {
                            var detailTileArray = levelDef.tileSetDefinition.tileMapper.details;
                            tilesAndTileMaps.detailTileMap.SetTile(vec, detailTileArray[Random.Range(0, detailTileArray.Length)]);
                        }
                        break;                        
                    
                    case LevelTile.wall:
                        Vector3Int placement = new Vector3Int(x, y, 0);

                        // Walls are sorted by their distance from non-wall tiles. If a non-wall
                        // lies within basicRandomWallDepth (square radius), the wall gets a prefab
                        // and a random or trap tile. At exactly one tile further it gets the
                        // out-of-bounds prefab. Deeper walls get only the plain tile. With depth
                        // 1, a wall touching floor even diagonally takes the first branch.
                        if (ValidPlacement(placement, levelDef.basicRandomWallDepth, LevelTile.wall) == false)
                        {
                            var wallObject = levelDef.basicWallPrefab; // the wall that will be spawned
                            bool isTrapWall = false;

                            // if there is a hidden wall trap location available, spawn a trap wall instead
                            if (Random.Range(0f, 1f) < levelDef.chanceToSpawnTrap
                                && levelDef.canSpawnTrap == true && CompletelySurrounded(placement, LevelTile.wall) == false)
                            {
                                // Traps are only placed where at least one orthogonal neighbour is
                                // not a wall, so they always face open ground.
                                wallObject = levelDef.trapWallPrefab;
                                isTrapWall = true;
                            }                            

                            // change the wall's depth based on the background TileBase that is located inside the scriptable object.
                            wallObject.GetComponent<SpriteRenderer>().sprite = levelDef.tileSetDefinition.tileMapper.underWallTile.sprite;
                            // Tile (x, y) spans x..x+1, so the +0.5 centres the object on the
                            // cell.
                            Vector3 position = new Vector3(x + .5f, y + .5f, 0);

                            // Spawn the inner wall game object
                            PlaceWall(wallObject, position);

                            if (isTrapWall == true)
                            {
                                tilesAndTileMaps.wallTileMap.SetTile(placement, levelDef.tileSetDefinition.tileMapper.trapWall);
                            }
                            else
                            {
                                tilesAndTileMaps.wallTileMap.SetTile(placement, levelDef.tileSetDefinition.tileMapper.basicRandomWall);
                            }
                            
                            // if there is a floor below the wall, then add the shadow tile.
                            if (tilesAndTileMaps.detailTileMap != null && PointWithinLevelBounds(x, y - 1) && grid[x, y - 1] != LevelTile.wall)
                            {
                                // The shadow goes on the cell below the wall, but only when that
                                // cell is in bounds and is not a wall.
                                tilesAndTileMaps.detailTileMap.SetTile(new Vector3Int(x, y - 1, 0),
                                    levelDef.tileSetDefinition.tileMapper.wallShadows[0]);
                            }
                        }
                        else if (ValidPlacement(placement, levelDef.basicRandomWallDepth + 1, LevelTile.wall) == false)
                        {
                            // This is the band just past the inner walls. It gets a prefab but
                            // only the plain wall tile.
                            var wallObject = levelDef.oobWallPrefab; // the wall that will be spawned
                            Vector3 position = new Vector3(x + .5f, y + .5f, 0);
                            PlaceWall(wallObject, position);
                            tilesAndTileMaps.wallTileMap.SetTile(placement, levelDef.tileSetDefinition.tileMapper.basicWall);
                        }
                        else
                        {
                            // Deeper walls have no prefab, only the tile.
                            tilesAndTileMaps.wallTileMap.SetTile(placement, levelDef.tileSetDefinition.tileMapper.basicWall);
                        }
                        
                        break;                      
                }                
            }
        }
    }

    /// <summary>
    /// All four neighbours are read without bounds checks, so the caller must pass a cell at least
    /// one tile inside the grid.
    /// </summary>
    private bool CompletelySurrounded(Vector3Int placementPos, LevelTile levelTile)
    {
        int x = placementPos.x;
        int y = placementPos.y;
        int matchingNeighbours = 0;

        if (grid[x-1, y] == levelTile)
        {
            matchingNeighbours++;
        }

        if (grid[x + 1, y] == levelTile)
        {
            matchingNeighbours++;
        }

        if (grid[x, y + 1] == levelTile)
        {
            matchingNeighbours++;
        }

        if (grid[x, y - 1] == levelTile)
        {
            matchingNeighbours++;
        }

        if (matchingNeighbours == 4)
        {
            return true;
        }

        return false;
    }

    void PlaceWall(GameObject wallPrefab, Vector3 position)
    {
        // The wall is parented under the wall tile map. The name is chosen by which prefab
        // reference was passed in.
        GameObject instance = Object.Instantiate(wallPrefab, tilesAndTileMaps.wallTileMap.transform);

        if (wallPrefab == levelDef.basicWallPrefab)
        {
            instance.name = "Wall " + position;
        }
        else if (wallPrefab == levelDef.oobWallPrefab)
        {
            instance.name = "Wall(oob) " + position;
        }
        else if (wallPrefab == levelDef.trapWallPrefab)
        {
            instance.name = "Wall(trap) " + position;
        }
        
        // The position is set after parenting, so it is a world position rather than an offset
        // from the tile map.
        instance.transform.position = position;
    }

    Vector2 RandomDirection()
    {
        // Random.value can return 1.0. Multiplying by 3.99 keeps the floor at 3 or below, so
        // choice is always 0..3. For example, 1.0 * 3.99 = 3.99 floors to 3.
        int choice = Mathf.FloorToInt(Random.value * 3.99f);

        switch (choice)
        {
            case 0:
                return Vector2.down;
            case 1:
                return Vector2.left;
            case 2:
                return Vector2.up;
            default:
                return Vector2.right;
        }        
    }

    // flip the entire given directional vector
    void TurnWalkerAround(ref RandomWalker walker)
    {
        // The walker is passed by ref because it is a struct, so the flip stays on the caller's
        // copy.
        walker.dir *= -1;
    }

    void SpawnPlayerStart()
    {        
        // The block's shared corner is at the start point, so +0.5 places the start at the centre
        // of its top-right cell.
        mapInfo.levelStart.transform.position = new Vector3(playerStartPoint.x + .5f, playerStartPoint.y + .5f, 0);
    }

    void Spawn(float x, float y, GameObject toSpawn)
    {
        Object.Instantiate(toSpawn, new Vector3(x, y, 0), Quaternion.identity);
    }

    bool ValidPlacement(Vector3 placementToCheck, int checkRadius, LevelTile tileType)
    {        
        // The coordinates are truncated, so a chest point of x+0.5 tests cell x.
        int xPos = (int)placementToCheck.x;
        int yPos = (int)placementToCheck.y;

        for (int x = xPos - checkRadius; x <= xPos + checkRadius; x++)
        {
            for (int y = yPos - checkRadius; y <= yPos + checkRadius; y++)
            {
                // True only if every in-grid cell in the (2r+1) square matches tileType. Cells
                // outside the grid are ignored, and radius 0 tests a single cell.
                if (PointWithinLevelBounds(x, y) && grid[x, y] != tileType)
                {
                    return false;
                }
            }
        }

        return true;
    }

    bool ValidEnemyPlacementFromPlayer(Vector3 placementToCheck, float checkRadius)
    {        
        if ((playerStartPoint - placementToCheck).magnitude >= checkRadius)
        {
            return true;
        }

        return false;
    }

    bool PointWithinLevelBounds(float x, float y)
    {
        if (x >= 0 && x < mapInfo.levelWidth && y >= 0 && y < mapInfo.levelHeight)
        {
            return true;
        }

        return false;
    }

    Vector2 GetRandomCenterPosition()
    {
        Vector2 center = new Vector2();
        // Integer Random.Range gives -5..4. With width 64 the x centre is 27..36 before the even
        // snap.
        center.x = (mapInfo.levelWidth / 2f) + Random.Range(-5, 5);
        center.y = (mapInfo.levelHeight / 2f) + Random.Range(-5, 5);

        return center;        
    }

    // ------------------------------------- Spawn Game Objects ------------------------------------- 

    /// <summary>
    /// Spawns all objects that will be spawned into the level
    /// </summary>
    public void SpawnObject(LevelDefinition level)
    {
        List<Vector2> usedSpawns = new List<Vector2>();
        // This must run first, because the loops below read the dictionary keys with the indexer,
        // which throws on a missing key.
        DetermineObjectSpawns(level);

        int checksToStop = 0;
        // Every candidate drawn is removed, whether it is used or rejected. The inner loop
        // therefore always shrinks the list, and the outer loop ends when the count reaches zero
        // or no candidates are left.
        while (chestDictionary["Ammo Chest"] > 0 && ammoChestSpawns.Count > 0)
        {     
            bool isSpawnValid = false;
            do
            {
                var ammoChest = level.chestPrefabs.ammoChest;
                var selectedAmmoChestSpawn = ammoChestSpawns[Random.Range(0, ammoChestSpawns.Count)];
                var objectPlacement = new Vector3(selectedAmmoChestSpawn.x + 0.5f, selectedAmmoChestSpawn.y + 0.5f, 0);
                
                if (ValidPlacement(objectPlacement, 0, LevelTile.floor) && ValidObjectPlacementFromPlayer(objectPlacement) == true)
                {
                    // Two walkers can record the same cell, and this check keeps a second chest
                    // off it.
                    if (usedSpawns.Contains(objectPlacement) == false)
                    {
                        isSpawnValid = true;
                        SpawnAnObject(objectPlacement, ammoChest);
                        chestDictionary["Ammo Chest"]--;
                        ammoChestSpawns.Remove(selectedAmmoChestSpawn);
                        usedSpawns.Add(objectPlacement);
                    }
                    else
                    {
                        ammoChestSpawns.Remove(selectedAmmoChestSpawn);
                    }
                }
                else
                {
                    ammoChestSpawns.Remove(selectedAmmoChestSpawn);
                }

            } while (isSpawnValid == false && ammoChestSpawns.Count > 0);
            
        }

        while (chestDictionary["Weapon Chest"] > 0 && weaponChestSpawns.Count > 0)
        {
            bool isSpawnValid = false;
            do
            {
                var weaponChest = level.chestPrefabs.weaponChest;
                var selectedWeaponChestSpawn = weaponChestSpawns[Random.Range(0, weaponChestSpawns.Count)];
                var objectPlacement = new Vector3(selectedWeaponChestSpawn.x + 0.5f, selectedWeaponChestSpawn.y + 0.5f, 0);

                if (ValidPlacement(objectPlacement, 0, LevelTile.floor) && ValidObjectPlacementFromPlayer(objectPlacement) == true)
                {
                    if (usedSpawns.Contains(objectPlacement) == false)
                    {
                        isSpawnValid = true;
                        SpawnAnObject(objectPlacement, weaponChest);

                        chestDictionary["Weapon Chest"]--;
                        weaponChestSpawns.Remove(selectedWeaponChestSpawn);
                        usedSpawns.Add(objectPlacement);
                    }
                    else
                    {
                        weaponChestSpawns.Remove(selectedWeaponChestSpawn);
                    }
                }
                else
                {
                    weaponChestSpawns.Remove(selectedWeaponChestSpawn);
                }

            } while (isSpawnValid == false && weaponChestSpawns.Count > 0);            
        }

        // Large weapon chests draw from the same candidate list as weapon chests, so they only get
        // spots the weapon chests left behind.
        while (chestDictionary["Large Weapon Chest"] > 0 && weaponChestSpawns.Count > 0)
        {
            bool isSpawnValid = false;
            do
            {
                var largeWeaponChest = level.chestPrefabs.largeWeaponChest;
                var selectedLargeWeaponChestSpawn = weaponChestSpawns[Random.Range(0, weaponChestSpawns.Count)];
                var objectPlacement = new Vector3(selectedLargeWeaponChestSpawn.x + 0.5f, selectedLargeWeaponChestSpawn.y + 0.5f, 0);

                if (ValidPlacement(objectPlacement, 0, LevelTile.floor) && ValidObjectPlacementFromPlayer(objectPlacement) == true)
                {
                    if (usedSpawns.Contains(objectPlacement) == false)
                    {
                        isSpawnValid = true;
                        SpawnAnObject(objectPlacement, largeWeaponChest);

                        chestDictionary["Large Weapon Chest"]--;
                        weaponChestSpawns.Remove(selectedLargeWeaponChestSpawn);
                        usedSpawns.Add(objectPlacement);
                    }
                    else
                    {
                        weaponChestSpawns.Remove(selectedLargeWeaponChestSpawn);
                    }
                }
                else
                {
                    weaponChestSpawns.Remove(selectedLargeWeaponChestSpawn);
                }

            } while (isSpawnValid == false && weaponChestSpawns.Count > 0);
        }

        while (chestDictionary["XP Canister"] > 0)
        {
            Vector2 xPCanSpawn;
            bool isSpawnValid = false;
            do
            {
                xPCanSpawn = new Vector3(Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelWidth - mapInfo.mapBorderSize - 1)),
                                                        Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelHeight - mapInfo.mapBorderSize - 1)), 0);
                if (ValidPlacement(xPCanSpawn, 0, LevelTile.floor) && ValidObjectPlacementFromPlayer(xPCanSpawn) == true)
                {
                    if (usedSpawns.Contains(xPCanSpawn) == false)
                    {
                        isSpawnValid = true;
                        usedSpawns.Add(xPCanSpawn);
                    }
                }
                checksToStop++;
            } while (isSpawnValid == false && checksToStop < 5000);

            Vector3 xPCanVec3 = new Vector3(xPCanSpawn.x + 0.5f, xPCanSpawn.y + 0.5f, 0);

            if (usedSpawns.Contains(xPCanVec3) == false)
            {
                var xPCan = level.chestPrefabs.XPCanister;

                SpawnAnObject(xPCanVec3, xPCan);
                chestDictionary["XP Canister"]--;

                usedSpawns.Add(xPCanVec3);
            }            
        }

        while (hazardDictionary["Explosive Barrel"] > 0)
        {
            Vector2 expBarSpawn;
            bool isSpawnValid = false;
            do
            {
                expBarSpawn = new Vector3(Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelWidth - mapInfo.mapBorderSize - 1)),
                                                        Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelHeight - mapInfo.mapBorderSize - 1)), 0);
                if (ValidPlacement(expBarSpawn, 0, LevelTile.floor) && ValidObjectPlacementFromPlayer(expBarSpawn) == true)
                {
                    if (usedSpawns.Contains(expBarSpawn) == false)
                    {
                        isSpawnValid = true;
                        usedSpawns.Add(expBarSpawn);
                    }
                }
                checksToStop++;
            } while (isSpawnValid == false && checksToStop < 5000);

            Vector3 expBarVec3 = new Vector3(expBarSpawn.x + 0.5f, expBarSpawn.y + 0.5f, 0);

            if (usedSpawns.Contains(expBarVec3) == false)
            {
                var expBar = level.hazardPrefabs.explosiveBarrel;

                SpawnAnObject(expBarVec3, expBar);
                hazardDictionary["Explosive Barrel"]--;

                usedSpawns.Add(expBarVec3);
            }
        }

        while (hazardDictionary["Splodey Car"] > 0)
        {
            Vector2 splodeyCarSpawn;
            bool isSpawnValid = false;
            do
            {
                splodeyCarSpawn = new Vector3(Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelWidth - mapInfo.mapBorderSize - 1)),
                                                        Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelHeight - mapInfo.mapBorderSize - 1)), 0);
                // A car needs a full 3x3 floor area around its cell, while the other objects need
                // only the cell itself.
                if (ValidPlacement(splodeyCarSpawn, 1, LevelTile.floor) && ValidObjectPlacementFromPlayer(splodeyCarSpawn) == true)
                {
                    if (usedSpawns.Contains(splodeyCarSpawn) == false)
                    {
                        isSpawnValid = true;
                        usedSpawns.Add(splodeyCarSpawn);
                    }
                }
                checksToStop++;
            } while (isSpawnValid == false && checksToStop < 5000);

            Vector3 splodeyCarVec3 = new Vector3(splodeyCarSpawn.x + 0.5f, splodeyCarSpawn.y + 0.5f, 0);

            if (usedSpawns.Contains(splodeyCarVec3) == false)
            {
                var splodeyCar = level.hazardPrefabs.splodeyCar;

                SpawnAnObject(splodeyCarVec3, splodeyCar);
                hazardDictionary["Splodey Car"]--;

                usedSpawns.Add(splodeyCarVec3);
            }
        }
        
    }


    /// <summary>
    /// Determines if the position is valid from the player start
    /// </summary>
    /// <param name="placementToCheck"></param>
    bool ValidObjectPlacementFromPlayer(Vector3 placementToCheck)
    {        
        // This uses an inclusive distance from the start point, which is the corner of the start
        // block.
        if ((playerStartPoint - placementToCheck).magnitude >= levelDef.objectDistanceFromPlayer)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Generates the desired object
    /// </summary>
    /// <param name="objectPosition"></param>
    /// <param name="objectToSpawn"></param>
    void SpawnAnObject(Vector3 objectPosition, GameObject objectToSpawn)
    {                
        GameObject instance = Object.Instantiate(objectToSpawn, mapInfo.objectParent.transform);
        // The copy is activated explicitly, so it shows even when the source object is inactive.
        instance.SetActive(true);
        instance.transform.position = objectPosition;
    }


    /// <summary>
    /// Determines how many of each object will spawn after generating a random number
    /// </summary>
    void DetermineObjectSpawns(LevelDefinition l)
    {
        #region Chest

        //Get the chances of spawning all the chests using userdefined chances.
        float ammoChestChance = l.chestChances.ammoChestChance;
        float xpCanisterChance = l.chestChances.XPCanisterChance;
        float weaponChestChance = l.chestChances.weaponChestChance;
        float largeWeaponChestChance = l.chestChances.largeWeaponChestChance;

        //Get the maximum amount of chests that can spawn.
        uint maxAmmoChestsToSpawn = l.chests.maxAmmoChestsToSpawn;
        uint maxXPCanistersToSpawn = l.chests.maxXPCanistersToSpawn;
        uint maxWeaponChestsToSpawn = l.chests.maxWeaponChestsToSpawn;
        uint maxLargeWeaponChestsToSpawn = l.chests.maxLargeWeaponChestsToSpawn;

        //Add all the objects to a dictionary
        chestDictionary.Add("Ammo Chest", 0);
        // Each slot below is rolled on its own. With max 4 and chance 0.5 the count is 0..4,
        // averaging 2.
        chestDictionary.Add("XP Canister", 0);
        chestDictionary.Add("Weapon Chest", 0);
        chestDictionary.Add("Large Weapon Chest", 0);

        //Start the while loop at total number of spawnable chests and decement until no chests are left to spawn
        uint chestStop = maxAmmoChestsToSpawn + maxXPCanistersToSpawn + maxWeaponChestsToSpawn + maxLargeWeaponChestsToSpawn;
        while (chestStop > 0)
        {
            while (maxAmmoChestsToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < ammoChestChance)
                {
                    chestDictionary["Ammo Chest"] += 1;
                }

                maxAmmoChestsToSpawn--;
            }
            while (maxXPCanistersToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < xpCanisterChance)
                {
                    chestDictionary["XP Canister"] += 1;
                }

                maxXPCanistersToSpawn--;
            }
            while (maxWeaponChestsToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < weaponChestChance)
                {
                    chestDictionary["Weapon Chest"] += 1;
                }

                maxWeaponChestsToSpawn--;
            }
            while (maxLargeWeaponChestsToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < largeWeaponChestChance)
                {
                    chestDictionary["Large Weapon Chest"] += 1;
                }

                maxLargeWeaponChestsToSpawn--;
            }

            chestStop--;
        }

        #endregion

        #region Hazard

        //Get the chances of spawning all the hazards using scriptable chances.
        float splodeyCarChance = l.hazardChances.splodeyCarChance;
        float explosiveBarrelChance = l.hazardChances.explosiveBarrelChance;

        //Get the maximum amount of hazards that can spawn.
        uint maxSplodeyCarsToSpawn = l.hazards.maxSplodeyCarsToSpawn;
        uint maxExplosiveBarrelsToSpawn = l.hazards.maxExplosiveBarrelsToSpawn;

        //Add all the objects to a dictionary
        hazardDictionary.Add("Explosive Barrel", 0);
        hazardDictionary.Add("Splodey Car", 0);

        //Start the while loop at total number of spawnable hazards and decement until no hazards are left to spawn
        uint hazardStop = maxExplosiveBarrelsToSpawn + maxSplodeyCarsToSpawn;

        while (hazardStop > 0)
        {
            while (maxExplosiveBarrelsToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < explosiveBarrelChance)
                {
                    hazardDictionary["Explosive Barrel"] += 1;
                }

                maxExplosiveBarrelsToSpawn--;
            }
            while (maxSplodeyCarsToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < splodeyCarChance)
                {
                    hazardDictionary["Splodey Car"] += 1;
                }

                maxSplodeyCarsToSpawn--;
            }

            hazardStop--;
        }

        #endregion
    }

    // ------------------------------ Spawn Enemies ------------------------------ 

    /// <summary>
    /// Spawns enemies in
    /// </summary>
    public void SpawnEnemy(LevelDefinition level)
    {
        List<Vector2> usedSpawns = new List<Vector2>();
        // The return value equals the sum of the three counts, so every loop pass finds one
        // non-zero count below.
        uint numWillSpawn = DetermineEnemySpawns(level);

        for (int i = 0; i < numWillSpawn; i++)
        {  
            Vector2 enemySpawn;
            bool isSpawnValid = false;
            int checksToStop = 0;
            do
            {
                enemySpawn = new Vector3(Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelWidth - mapInfo.mapBorderSize - 1)), 
                                                        Mathf.RoundToInt(Random.Range(mapInfo.mapBorderSize, mapInfo.levelHeight - mapInfo.mapBorderSize - 1)), 0);
                if (ValidPlacement(enemySpawn, 0, LevelTile.floor) && ValidEnemyPlacementFromPlayer(enemySpawn, level.enemies.enemySpawnDistanceFromPlayer) == true)
                {
                    if (usedSpawns.Contains(enemySpawn) == false)
                    {
                        isSpawnValid = true;
                        usedSpawns.Add(enemySpawn);
                    }
                }
                checksToStop++;
            } while (isSpawnValid == false && checksToStop < 500);

            Vector3 enemySpawnVec3 = new Vector3(enemySpawn.x + .5f, enemySpawn.y + .5f, 0);

            // Types are used up in order: all small enemies first, then medium, then large.
            if (enemyDictionary["Small Enemy"] > 0)
            {
                var smEnemy = level.enemyPrefabs.smallEnemy;

                SpawnAnEnemy(enemySpawnVec3, smEnemy);
                enemyDictionary["Small Enemy"]--;
            }
            else if (enemyDictionary["Medium Enemy"] > 0)
            {
                var mEnemy = level.enemyPrefabs.mediumEnemy;

                SpawnAnEnemy(enemySpawnVec3, mEnemy);
                enemyDictionary["Medium Enemy"]--;
            }
            else if (enemyDictionary["Large Enemy"] > 0)
            {
                var lEnemy = level.enemyPrefabs.largeEnemy;

                SpawnAnEnemy(enemySpawnVec3, lEnemy);
                enemyDictionary["Large Enemy"]--;
            }
        }
    }


    /// <summary>
    /// Generates the desired enemy
    /// </summary>
    /// <param name="enemyPosition"></param>
    /// <param name="enemy"></param>
    void SpawnAnEnemy(Vector3 enemyPosition, GameObject enemy)
    {
        GameObject instance = Object.Instantiate(enemy, mapInfo.enemyParent.transform);
        instance.SetActive(true);
        instance.transform.position = enemyPosition;
    }


    /// <summary>
    /// Determines how many of each enemy class will spawn after generating a random number
    /// </summary>
    uint DetermineEnemySpawns(LevelDefinition l)
    {
        //Get the chances of spawning all the enemies
        float sEnemyChance = l.enemyChances.sEnemyChance;
        float mEnemyChance = l.enemyChances.mEnemyChance;
        float lEnemyChance = l.enemyChances.lEnemyChance;

        //Get the maximum amount of enemies that can spawn
        uint maxSmallEnemiesToSpawn = l.enemies.maxSmallEnemiesToSpawn;
        uint maxMediumEnemiesToSpawn = l.enemies.maxMediumEnemiesToSpawn;
        uint maxLargeEnemiesToSpawn = l.enemies.maxLargeEnemiesToSpawn;
        
        //Add all the enemies to a dictionary
        enemyDictionary.Add("Small Enemy", 0);
        // Add throws if the key exists, so this method must run only once per map.
        // StartMapGeneration ensures that by recreating the dictionary.
        enemyDictionary.Add("Medium Enemy", 0);
        enemyDictionary.Add("Large Enemy", 0);

        uint numWillSpawn = 0;
        //Start the while loop at total number of spawnable enemies and decement until no enemies are left to spawn
        uint enemiesStop = maxSmallEnemiesToSpawn + maxMediumEnemiesToSpawn + maxLargeEnemiesToSpawn;

        while (enemiesStop > 0)
        {
            while (maxSmallEnemiesToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < sEnemyChance)
                {
                    enemyDictionary["Small Enemy"] += 1;
                    numWillSpawn++;
                }

                maxSmallEnemiesToSpawn--;
            }

            while (maxMediumEnemiesToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < mEnemyChance)
                {
                    enemyDictionary["Medium Enemy"] += 1;
                    numWillSpawn++;
                }

                maxMediumEnemiesToSpawn--;
            }
            while (maxLargeEnemiesToSpawn > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) < lEnemyChance)
                {
                    enemyDictionary["Large Enemy"] += 1;
                    numWillSpawn++;
                }

                maxLargeEnemiesToSpawn--;
            }

            enemiesStop--;
        }

        return numWillSpawn;
    }

    // RandomWalker struct is a way for the level generator to take a step in a direction and change its direction on its own as necessary
    private struct RandomWalker
    {
        /// <summary>
        /// This is a value type. Code that changes a walker taken from the list must store it back.
        /// </summary>
        public Vector2 dir;
        public Vector2 pos;
    }

    //each square on the grid will have a LevelTile assigned to it, initially being 'empty'
    public enum LevelTile
    {
        /// <summary>
        /// empty is the first member, so default(LevelTile) and any cell never assigned read as
        /// empty.
        /// </summary>
        empty, floor, wall, bottomWall, playerStart
    }
}
