// Stand-in for Unity's tilemaps (namespace UnityEngine.Tilemaps): cells of one unit from the tilemap's position,
// a tile or none in each; nothing drawn.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object
    {
    }

    public class RuleTile : TileBase
    {
    }

    public class Tilemap : Behaviour
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        // The cells that hold a tile.
        public IEnumerable<Vector3Int> cells => tiles.Keys;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile is null)
            {
                tiles.Remove(position);
            }
            else
            {
                tiles[position] = tile;
            }
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase tile) ? tile : null;

        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);

        public void ClearAllTiles() => tiles.Clear();

        public Vector3Int WorldToCell(Vector3 position) => new Vector3Int(Mathf.FloorToInt(position.x - transform.position.x), Mathf.FloorToInt(position.y - transform.position.y), 0);
    }
}
