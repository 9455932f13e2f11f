/*
 * Draws leaf blocks as a jittered mesh of six quads, each seen from both sides, instead of a plain
 * cube. The constructor expands the quad table once into flat per-vertex tables ending in a -1
 * marker. renderBlock walks those tables and adds to the chunk's MeshBuffer one enlarged, offset
 * vertex for each entry, along with its color, texture indexes, UV and light. Because the offsets
 * are seeded from the block position, the same block always gets the same shape.
 */
using UnityEngine;

public class BlockDefinition_Leaves : BlockDefinition
{
    public const float CS = 0.5f;
    /// <summary>
    /// Flat per-vertex tables filled by initTriTable: corner index, UV index and quad number, with
    /// the quad number negated for the back-facing copy.
    /// </summary>
    public int[] btriTable;
    public int[] buvTable;
    public int[] bfaceTable;

    public float[,] triCoords = new float[,]
    {
        {-CS, -CS, -CS},
        { CS, -CS, -CS},
        { CS, -CS,  CS},
        {-CS, -CS,  CS},
        {-CS,  CS, -CS},
        { CS,  CS, -CS},
        { CS,  CS,  CS},
        {-CS,  CS,  CS}
    };

    /// <summary>
    /// Each row lists four triCoords corners forming one quad; row 0, for example, joins bottom
    /// corners 3 and 1 with top corners 5 and 7, a plane across the cube's diagonal rather than a
    /// side.
    /// </summary>
    public int[,] baseFaceTable = new int[,]
    {
        {3,1,5,7},
        {0,5,6,3},
        {1,6,7,0},
        {1,2,7,4},
        {5,2,3,4},
        {0,4,6,2}
    };

    public Vector2[] UVCoords = new Vector2[]
    {
        new Vector2 (1f, 0), 
        new Vector2 (0, 0), 
        new Vector2 (0, 1), 
        new Vector2 (1, 1)
    };

    public BlockDefinition_Leaves(string name, BlockRenderType brt, bool isSolid, bool varySides = false)
        : base(name, brt,isSolid,varySides)
    {
        doRenderBlock = true;
        initTriTable();
    }

    public override Color getColor(BiomeData bd)
    {
        return Color.white;
    }

    /// <summary>
    /// Each quad becomes 12 entries: triangles (0,1,2) and (2,3,0), then (0,3,2) and (2,1,0) with
    /// the opposite winding so the quad also shows from behind. Six rows fill 72 slots, and the
    /// 73rd slot becomes the stop marker.
    /// </summary>
    private void initTriTable()
    {
        btriTable = new int[6 * 12 + 1];
        buvTable = new int[6 * 12 + 1];
        bfaceTable = new int[6 * 12 + 1];
        int ind = 0;
        for (int i = 0; i < 6; i++)
        {
            btriTable[ind] = (baseFaceTable[i, 0]);
            buvTable[ind] = (0);
            bfaceTable[ind] = (i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 1]);
            buvTable[ind] = (1);
            bfaceTable[ind] = (i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 2]);
            buvTable[ind] = (2);
            bfaceTable[ind] = (i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 2]);
            buvTable[ind] = (2);
            bfaceTable[ind] = (i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 3]);
            buvTable[ind] = (3);
            bfaceTable[ind] = (i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 0]);
            buvTable[ind] = (0);
            bfaceTable[ind] = (i);
            ind++;

            btriTable[ind] = (baseFaceTable[i, 0]);
            buvTable[ind] = (0);
            // For row 0, -0 equals 0; renderBlock only uses the absolute value, so the sign never
            // changes the texture.
            bfaceTable[ind] = (-i);
            ind++;
            
            btriTable[ind] = (baseFaceTable[i, 3]);
            buvTable[ind] = (3);
            bfaceTable[ind] = (-i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 2]);
            buvTable[ind] = (2);
            bfaceTable[ind] = (-i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 2]);
            buvTable[ind] = (2);
            bfaceTable[ind] = (-i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 1]);
            buvTable[ind] = (1);
            bfaceTable[ind] = (-i);
            ind++;
            btriTable[ind] = (baseFaceTable[i, 0]);
            buvTable[ind] = (0);
            bfaceTable[ind] = (-i);
            ind++;
        }
        // After the loop ind is already 72, so only the last slot is set to -1.
        for (; ind < 6 * 12 + 1; ind++)
            btriTable[ind] = -1;
    }

	public override bool renderBlock (MeshBuffer buf, Block b, Vector3i pos)
	{
        // The chunk's XZ plus the block's local x and z give the world column used for the biome
        // lookup.
        Vector2i v = buf.chunk.pos.getXZ();
        BiomeData bd = WorldMap.getBiomeData(v.add(pos.x, pos.z));
        Color c = getColor(bd);
        // Seeding from the position makes the offsets repeatable, so rebuilding the chunk mesh
        // reproduces each block.
        TinyNoiseGen.seed(pos);
		for (int j = 0; btriTable[j] != -1; j++) {
			// Corners are scaled by 1.5, giving -0.75 to 0.75 around pos, then each axis moves by
			// (get()*2-1)*0.3, a value in [-0.3, 0.3). Every entry draws three new numbers, so a
			// corner used by two triangles lands at two slightly different points.
			buf.newVertex.Add (new Vector3(
                triCoords [btriTable [j], 0] * 1.5f + pos.x + (TinyNoiseGen.get() * 2 - 1) * 0.3f, 
                triCoords [btriTable [j], 1] * 1.5f + pos.y + (TinyNoiseGen.get() * 2 - 1) * 0.3f, 
                triCoords [btriTable [j], 2] * 1.5f + pos.z + (TinyNoiseGen.get() * 2 - 1) * 0.3f));
			buf.newColor.Add (c);
			int bface = bfaceTable [j];
			Vector2 uv = UVCoords [buvTable [j]];
			if (bface < 0) {
				bface = -bface;
			} 
			Vector4 ti = getTextureIndexes (b, bface);
			Vector3 uv3 = (Vector3)uv;
			uv3.z = frameCount + 0.5f / framesPerSecond;
			buf.mainUV.Add (uv3);
			buf.textureIndexes.Add (ti);
			if (blendAnimation) {
				buf.lightData.Add (new Vector3 (b.getSunLightFloat (), b.getLightFloat (), 1));
			} else {
				buf.lightData.Add (new Vector3 (b.getSunLightFloat (), b.getLightFloat (), 0));
			}
			// No vertex is shared; each gets its own index, appended right after it.
			buf.newTri.Add (buf.newVertex.Count - 1);
		}
       return false;
    }
}
