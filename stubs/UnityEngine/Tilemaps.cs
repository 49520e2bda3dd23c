// Stand-in for Unity's tilemaps (these machines lack Unity): tiles are named blank placeholders,
// and a tilemap keeps a tile, its flags and its colour per cell.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    [Flags]
    public enum TileFlags
    {
        None = 0,
        LockColor = 1
    }

    public class TileBase : Object { }

    public class Tile : TileBase
    {
        public Tile(string name) => this.name = name;
    }

    public class Tilemap : Component
    {
        internal Dictionary<Vector3Int, TileBase> tiles = new();
        internal Dictionary<Vector3Int, TileFlags> flags = new();
        internal Dictionary<Vector3Int, Color> colors = new();

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase tile) ? tile : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            colors.Remove(position);
            if (tile == null)
            {
                tiles.Remove(position);
                flags.Remove(position);
                return;
            }
            tiles[position] = tile;
            // A placed tile locks its colour, as a Tile asset's flags do by default.
            flags[position] = TileFlags.LockColor;
        }

        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            if (tiles.ContainsKey(position)) this.flags[position] = flags;
        }

        public void SetColor(Vector3Int position, Color color)
        {
            if (tiles.ContainsKey(position) && !flags[position].HasFlag(TileFlags.LockColor)) colors[position] = color;
        }

        internal override void OnCopied()
        {
            tiles = new(tiles);
            flags = new(flags);
            colors = new(colors);
        }
    }
}
