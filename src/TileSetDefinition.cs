/*
 * Asset listing the tiles for one tile set, grouped in TileMapping; LevelDefinition refers to it
 * through its tileSetDefinition field.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu]
public class TileSetDefinition : ScriptableObject
{
    public TileMapping tileMapper;

    [System.Serializable]
    public struct TileMapping
    {
        public Tile[] floors;
        public Tile[] wallShadows;
        public Tile[] details;
        public Tile basicWall;
        public Tile underWallTile;
        public Tile trapWall;
        public RandomTile basicRandomWall;
    }
}
