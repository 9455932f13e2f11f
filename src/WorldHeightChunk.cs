/*
 * Caches one 256 by 256 region of terrain columns: biome data, the current top block height of
 * each column, and a generated flag for each of its 16 by 16 chunk columns.
 */
using UnityEngine;

public class WorldHeightChunk
{
    public Vector2i pos;
    public bool generated = false;
    public BiomeData[] biomeData = new BiomeData[256 * 256];
    public int[] topBlocks = new int[256 * 256];
    public bool[] generatedChunks = new bool[16 * 16];
    public WorldHeightChunk(Vector2i pos)
    {
        this.pos = pos;
    }

    /// <summary>
    /// v is the region's world-space origin; each column's biome is generated at its world x and z,
    /// and its top starts at the biome height.
    /// </summary>
    public void generate(Vector2i v)
    {
        for (int x = 0; x < 256; x++)
            for (int z = 0; z < 256; z++)
            {
                int q = new Vector2i(x, z).toArrCoords(256);

                biomeData[q].generate(v.x + x, v.y + z);
                topBlocks[q] = biomeData[q].height;
            }
    }
}
