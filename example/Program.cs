/*
 * Runs the example without a window. It seeds Random from the first argument, or 1 if there is
 * none, and builds the scene. It then steps 180 frames of 1/60 s, three seconds in all, and prints
 * the level one character per cell, followed by a summary line.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Tilemaps;

// Starts the example: builds the scene, runs a few seconds of frames and prints the level as text
public static class Program
{
    public static void Main(string[] args)
    {
        // A first argument that is not an integer makes int.Parse throw before anything is built.
        Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 1);
        ExampleScene scene = ExampleScene.Build();
        for (int frame = 0; frame < 180; frame++)
            EngineLoop.Step(1 / 60f);

        MiscMapInformation info = scene.levelGenerator.miscMapInformation;
        Tilemap ground = scene.levelGenerator.GrabGroundTilemap(), walls = scene.levelGenerator.GrabWallTilemap();
        Transform[] enemies = info.enemyParent.transform.Cast<Transform>().ToArray();
        Transform[] objects = info.objectParent.transform.Cast<Transform>().ToArray();
        var text = new StringBuilder();
        int floors = 0;
        // Rows run from the top (y = 39 for a height of 40) down to 0, so up on the map is up in
        // the printout.
        for (int y = info.levelHeight - 1; y >= 0; y--)
        {
            for (int x = 0; x < info.levelWidth; x++)
            {
                var cell = new Vector3Int(x, y, 0);
                // A thing belongs to the cell its position floors to: a position of (3.7, -0.2)
                // falls in cell (3, -1).
                bool At(Transform t) => Mathf.FloorToInt(t.position.x) == x && Mathf.FloorToInt(t.position.y) == y;
                floors += ground.GetTile(cell) != null ? 1 : 0;
                // The first match wins: @ player, E enemy, o object, # wall tile, . ground tile, a
                // space for an empty cell.
                text.Append(At(scene.player.transform) ? '@' : enemies.Any(At) ? 'E' : objects.Any(At) ? 'o'
                    : walls.GetTile(cell) != null ? '#' : ground.GetTile(cell) != null ? '.' : ' ');
            }
            text.AppendLine();
        }
        System.Console.Write(text);
        // The wall object count is the number of children of the wall tilemap's transform, not the
        // number of wall tiles.
        System.Console.WriteLine($"{scene.levelGenerator.levelDefinition.name}: {floors} floor tiles, {walls.transform.childCount} wall objects, "
            + $"{enemies.Length} enemies, {objects.Length} objects");
    }
}
