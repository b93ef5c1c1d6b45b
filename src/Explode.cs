using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Tilemaps;

public class Explode : MonoBehaviour
{
    #region Variables

    // How far from its center the explosion destroys walls
    [SerializeField]
    private float explosionRadius;

    // The tilemaps of the current level, grabbed from the level generator
    [SerializeField]
    private MapGenerationTileInfo tilesAndTileMaps;

    private LevelGenerator levelgen;

    // Every collider caught in the last explosion
    private Collider2D[] wallColliders;

    // Structure that holds a collection of listeners that are fired when the explosion is ignited
    public ExplosionEvents events;
    #endregion

    #region CodeSpecificStructs
    [System.Serializable]
    public struct ExplosionEvents
    {
        public UnityEvent onExplosion;
    }
    #endregion

    private void Start()
    {
        // A LevelGenerator must be in the scene; the tilemaps it returns replace whatever was set
        // in the inspector.
        levelgen = FindObjectOfType<LevelGenerator>();
        tilesAndTileMaps.groundTileMap = levelgen.GrabGroundTilemap();
        tilesAndTileMaps.wallTileMap = levelgen.GrabWallTilemap();
        tilesAndTileMaps.detailTileMap = levelgen.GrabDetailTilemap();
    }

    // Destroys every wall within the explosion radius and puts floor tiles in their place
    public void Explosion()
    {
        wallColliders = Physics2D.OverlapCircleAll(transform.position, explosionRadius);
        // Listeners run before any wall or tile is changed.
        events.onExplosion.Invoke();

        foreach (Collider2D wallCollider in wallColliders)
        {
            if (wallCollider.gameObject.tag == "Wall")
            {
                // Destroy is deferred to the end of the frame, so destroying children here does
                // not disturb this loop over them.
                foreach (Transform wall in wallCollider.gameObject.transform)
                {
                    if (Vector2.Distance(wall.position, transform.position) <= explosionRadius && wall.gameObject.tag == "Wall")
                    {
                        // The cast truncates toward zero, so a wall at (3.7, -2.4) maps to cell
                        // (3, -2); on the negative side this rounds up, not down.
                        Vector3Int cell = new Vector3Int((int)wall.position.x, (int)wall.position.y, 0);

                        tilesAndTileMaps.wallTileMap.SetTile(cell, null);
                        tilesAndTileMaps.groundTileMap.SetTile(cell, levelgen.levelDefinition.tileSetDefinition.tileMapper.underWallTile);

                        // Remove the detail (shadow) below the destroyed wall
                        if (tilesAndTileMaps.detailTileMap != null && tilesAndTileMaps.detailTileMap.GetTile(cell - Vector3Int.up) != null)
                        {
                            // The detail sits one cell below the wall, so a wall at cell (3, -2)
                            // clears the detail at (3, -3).
                            tilesAndTileMaps.detailTileMap.SetTile(cell - Vector3Int.up, null);
                        }

                        Destroy(wall.gameObject);
                    }
                }
            }
        }
    }
}
