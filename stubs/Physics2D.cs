// Stand-in for Unity's 2D physics queries: box and tilemap colliders, circle overlaps and raycasts (no simulation).
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public abstract class Collider2D : Component
    {
        internal abstract bool Overlaps(Vector2 center, float radius);

        // The distance along the (normalized) direction to where the ray enters the collider, or -1
        internal abstract float Raycast(Vector2 origin, Vector2 direction, float maxDistance);

        internal static bool BoxOverlaps(Vector2 min, Vector2 max, Vector2 center, float radius)
        {
            float dx = System.Math.Max(System.Math.Max(min.x - center.x, 0), center.x - max.x);
            float dy = System.Math.Max(System.Math.Max(min.y - center.y, 0), center.y - max.y);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; }

        /// <summary>
        /// Only position, offset and size count here; unlike Unity, the transform's rotation and
        /// scale neither turn nor stretch the box.
        /// </summary>
        Vector2 Min => (Vector2)transform.position + offset - size / 2;
        Vector2 Max => (Vector2)transform.position + offset + size / 2;

        internal override bool Overlaps(Vector2 center, float radius) => BoxOverlaps(Min, Max, center, radius);

        internal override float Raycast(Vector2 origin, Vector2 direction, float maxDistance)
        {
            float enter = 0, exit = maxDistance;
            return Slab(origin.x, direction.x, Min.x, Max.x, ref enter, ref exit) && Slab(origin.y, direction.y, Min.y, Max.y, ref enter, ref exit) ? enter : -1;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = System.Math.Max(enter, System.Math.Min(t1, t2));
            exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            EngineLoop.Active<Collider2D>().Where(c => c.Overlaps(point, radius)).ToArray();

        // The nearest collider on the layers of layerMask along the ray; a collider that holds the origin is skipped
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var hit = new RaycastHit2D { distance = distance };
            foreach (Collider2D collider in EngineLoop.Active<Collider2D>())
            {
                // Unity by default reports a ray that starts inside a collider as a hit at
                // distance 0; this stub never hits such a collider.
                if ((layerMask & 1 << collider.gameObject.layer) == 0 || collider.Overlaps(origin, 0))
                    continue;
                float along = collider.Raycast(origin, direction, hit.distance);
                if (along >= 0 && (hit.collider == null || along < hit.distance))
                    hit = new RaycastHit2D { collider = collider, distance = along, point = origin + direction * along };
            }
            return hit;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    // Collides with every cell of the Tilemap on its game object that holds a tile
    public class TilemapCollider2D : Collider2D
    {
        Tilemap Map => GetComponent<Tilemap>();
        Vector2 Origin => transform.position;

        /// <summary>
        /// Any cell that holds a tile is a full 1×1 square at the tilemap's position, unlike Unity,
        /// which shapes it by the tile's collider type and scales it by the grid's cell size and
        /// the transform.
        /// </summary>
        bool CellOverlaps(int x, int y, Vector2 center, float radius) =>
            Map.GetTile(new Vector3Int(x, y, 0)) != null && BoxOverlaps(Origin + new Vector2(x, y), Origin + new Vector2(x + 1, y + 1), center, radius);

        internal override bool Overlaps(Vector2 center, float radius)
        {
            Vector2 local = center - Origin;
            for (int x = Mathf.FloorToInt(local.x - radius); x <= Mathf.FloorToInt(local.x + radius); x++)
                for (int y = Mathf.FloorToInt(local.y - radius); y <= Mathf.FloorToInt(local.y + radius); y++)
                    if (CellOverlaps(x, y, center, radius))
                        return true;
            return false;
        }

        // Walks the cells the ray crosses, in order, until one holds a tile or the ray has left the tilemap
        internal override float Raycast(Vector2 origin, Vector2 direction, float maxDistance)
        {
            Tilemap map = Map;
            Vector2 local = origin - Origin;
            Vector2 min = new Vector2(map.min.x, map.min.y), max = new Vector2(map.max.x + 1, map.max.y + 1);
            float limit = System.Math.Min(maxDistance, Vector2.Distance(local, (min + max) / 2) + (max - min).magnitude / 2);
            int x = Mathf.FloorToInt(local.x), y = Mathf.FloorToInt(local.y);
            int stepX = System.Math.Sign(direction.x), stepY = System.Math.Sign(direction.y);
            float deltaX = System.Math.Abs(1 / direction.x), deltaY = System.Math.Abs(1 / direction.y);
            float nextX = stepX > 0 ? (x + 1 - local.x) * deltaX : stepX < 0 ? (local.x - x) * deltaX : float.PositiveInfinity;
            float nextY = stepY > 0 ? (y + 1 - local.y) * deltaY : stepY < 0 ? (local.y - y) * deltaY : float.PositiveInfinity;
            for (float along = 0; along <= limit;)
            {
                if (map.GetTile(new Vector3Int(x, y, 0)) != null)
                    return along;
                if (nextX < nextY)
                {
                    along = nextX;
                    nextX += deltaX;
                    x += stepX;
                }
                else
                {
                    along = nextY;
                    nextY += deltaY;
                    y += stepY;
                }
            }
            return -1;
        }
    }
}
