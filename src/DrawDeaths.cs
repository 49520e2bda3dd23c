/*
 * Paints a heatmap of where the player died onto a tilemap. Each death position is rounded to a
 * whole cell and counted per cell. Each cell that has a death gets a white tile tinted by a
 * gradient according to its share of all deaths.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class DrawDeaths : MonoBehaviour
{
    public static DrawDeaths instance;
    [SerializeField] private Tilemap tilemap;
    [SerializeField] private Tile whiteTile;
    [SerializeField] private Gradient gradient;
    private void Awake()
    {
        instance = this;
    }
    public void Draw()
    {
        // With no deaths every loop is empty and nothing is painted, so the division below is
        // never reached.
        Vector2[] deathPos = PlayerMovement.Instance.deathPositions.ToArray();

        List<Vector2Int> roundedPositions = new List<Vector2Int>();
        List<DeathPosition> positionAndCount = new List<DeathPosition>();

        foreach (Vector2 x in deathPos)
        {
            // Rounds to the nearest cell, for example (2.6, -0.4) becomes (3, 0).
            roundedPositions.Add(new Vector2Int(Mathf.RoundToInt(x.x), Mathf.RoundToInt(x.y)));
        }
        foreach (Vector2Int x in roundedPositions)
        {
            bool already = false;
            Vector3Int pos = new Vector3Int(x.x, x.y, 0);
            // A linear scan of the cells found so far, so the cost grows with deaths times
            // distinct cells.
            foreach (DeathPosition y in positionAndCount)
            {
                if (y.position == pos)
                {
                    y.count++;
                    already = true;
                }
            }
            if (!already)
            {
                positionAndCount.Add(new DeathPosition(pos, 1));
            }
        }
        foreach (DeathPosition x in positionAndCount)
        {
            tilemap.SetTile(x.position, whiteTile);
            // Clearing the tile flags removes Unity's default colour lock, without which SetColor
            // would have no effect.
            tilemap.SetTileFlags(x.position, TileFlags.None);
            // count is a float, so this is a real fraction: 2 of 8 deaths gives 0.25. It is
            // always at most 1.
            tilemap.SetColor(x.position, gradient.Evaluate(x.count / deathPos.Length));
        }
    }

    /// <summary>
    /// A class rather than a struct, so count++ through the foreach variable changes the stored
    /// entry.
    /// </summary>
    private class DeathPosition
    {
        public Vector3Int position;
        public float count;
        public DeathPosition(Vector3Int position, float count)
        {
            this.position = position;
            this.count = count;
        }
    }
}
