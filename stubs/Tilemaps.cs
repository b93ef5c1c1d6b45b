// Stand-in for Unity's tilemaps: tiles kept by cell, without rendering.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    public class RandomTile : Tile { }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        // The lowest and highest cells that have held a tile since the last clear
        internal Vector3Int min, max;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(position);
                return;
            }
            if (tiles.Count == 0)
                min = max = position;
            min = new Vector3Int(System.Math.Min(min.x, position.x), System.Math.Min(min.y, position.y), 0);
            max = new Vector3Int(System.Math.Max(max.x, position.x), System.Math.Max(max.y, position.y), 0);
            tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position) => tiles.GetValueOrDefault(position);

        public void ClearAllTiles() => tiles.Clear();
    }
}
