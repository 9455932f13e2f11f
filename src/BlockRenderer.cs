/*
 * Builds Unity meshes for voxel chunks and single blocks from face tables that the constructor
 * fills once. RenderChunk and RenderSingleBlock clear the shared MeshBuffer and walk the blocks.
 * For each cube-type block they compute a six-bit mask of hidden faces. renderSingleSide or
 * renderDoubleSide then appends one unshared vertex per table entry, carrying position, tint, UV
 * with an animation value, texture indexes and face light. The filled lists are copied into the
 * target Mesh as vertices, three UV channels, colours and one triangle submesh, and the next call
 * clears whatever the previous one left in the buffer.
 */
using UnityEngine;

public class BlockRenderer
{
    public const float TEXTUREUNIT_FULL = 1.0f / 32f;
    public const float TEXTUREUNIT = 0.5f / 32f;

    //v7 v6
    //v4 v5
    //
    //v3 v2
    //v0 v1

    public const int v0 = 1;
    public const int v1 = 2;
    public const int v2 = 4;
    public const int v3 = 8;
    public const int v4 = 16;
    public const int v5 = 32;
    public const int v6 = 64;
    public const int v7 = 128;

    public const float CS = 0.5f;

    /// <summary>
    /// For each six-bit face mask (0..63), the corner indices of every visible face, six per face
    /// as triangles (0,1,2) and (2,3,0), ending in -1. Six faces give at most 36 entries plus the
    /// terminator, hence width 37. uvTable holds the quad corner 0..3 and faceTable the face row
    /// for the same slot; their slots after the terminator stay 0.
    /// </summary>
    public int[,] triTable;
    public int[,] uvTable;
    public int[,] faceTable;

    /// <summary>
    /// Double-sided counterparts: each visible face adds its six front entries and then six more in
    /// reverse winding (0,3,2,2,1,0), so 72 entries plus -1 fit in 73. bfaceTable marks the
    /// reversed entries with the negated face index.
    /// </summary>
    public int[,] btriTable;
    public int[,] buvTable;
    public int[,] bfaceTable;

    /// <summary>
    /// Scratch lists shared by every render call on this instance; each call clears them before
    /// filling.
    /// </summary>
    public MeshBuffer buf = new MeshBuffer();

    /// <summary>
    /// Each row holds a neighbour offset (x, y, z) and its bit. The row order must
    /// match the rows of baseFaceTable.
    /// </summary>
    public int[,] probes = new int[6, 4]
    {
        { 0, 1, 0, v0 },
        { 0, 0, 1, v1 },
        { 1, 0, 0, v2 },
        { 0, 0, -1, v3 },
        { -1, 0, 0, v4 },
        { 0, -1, 0, v5 }
    };

    /// <summary>
    /// The tables must exist before any render call, since the render loops read triTable and
    /// btriTable directly.
    /// </summary>
    public BlockRenderer()
    {
        initTriTable();
    }
    /// <summary>
    /// Cube corners around the block centre, ±0.5 on each axis; indices 0–3 lie at y = -0.5 and 4–7
    /// at y = 0.5. Vertex positions add the block's chunk-local x, y, z to these.
    /// </summary>
    public float[,] triCoords = new float[8, 3]{
        {-0.5f,-0.5f,-0.5f},
        { 0.5f,-0.5f,-0.5f},
        { 0.5f,-0.5f, 0.5f},
        {-0.5f,-0.5f, 0.5f},
        {-0.5f, 0.5f,-0.5f},
        { 0.5f, 0.5f,-0.5f},
        { 0.5f, 0.5f, 0.5f},
        {-0.5f, 0.5f, 0.5f}};

    /// <summary>
    /// Corner indices of each face quad in emit order. Row i is the face whose neighbour lies at
    /// probes row i; for example, row 0 uses corners 5,4,7,6, all at y = 0.5, which matches the
    /// (0,1,0) probe.
    /// </summary>
    public int[,] baseFaceTable = new int[6, 4]{
        {5,4,7,6},
        {3,2,6,7},
        {2,1,5,6},
        {1,0,4,5},
        {0,3,7,4},
        {0,1,2,3}
    };

    /// <summary>
    /// Quad corner UVs; the index picked through UVCoordTransform selects one of these four.
    /// </summary>
    public Vector2[] UVCoords = new Vector2[]
    {
        //  0,1  1,1
        //  0,0  1,0
        new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1)
    };

    /// <summary>
    /// Indexed [direction, face, quad corner] to give an index into UVCoords, so a block's
    /// direction rotates or mirrors the texture on each face. With direction 0 every face keeps
    /// corner order except face 5, which swaps pairs to 1,0,3,2.
    /// </summary>
    public int[,,] UVCoordTransform = new int[6, 6, 4]
    {
        {   {0, 1, 2, 3}, 
            {0, 1, 2, 3},
            {0, 1, 2, 3},
            {0, 1, 2, 3},
            {0, 1, 2, 3},
            {1, 0, 3, 2}  },
        {   {0, 1, 2, 3},
            {2, 3, 0, 1},
            {3, 0, 1, 2},
            {3, 2, 1, 0},
            {1, 2, 3, 0},
            {0, 1, 2, 3}  },
        {   {3, 0, 1, 2},
            {1, 2, 3, 0},
            {3, 0, 1, 2},
            {3, 0, 1, 2},
            {0, 1, 2, 3},
            {1, 2, 3, 0}  },
        {   {2, 3, 0, 1},
            {0, 1, 2, 3},
            {1, 2, 3, 0},
            {0, 1, 2, 3},
            {3, 0, 1, 2},
            {2, 3, 0, 1}  },
        {   {1, 2, 3, 0},
            {3, 0, 1, 2},
            {0, 1, 2, 3},
            {1, 2, 3, 0},
            {0, 1, 2, 3},
            {3, 0, 1, 2}  },
        {   {0, 1, 2, 3},
            {2, 3, 0, 1},
            {2, 3, 0, 1},
            {2, 3, 0, 1},
            {2, 3, 0, 1},
            {0, 1, 2, 3}  }
    };

    

    /// <summary>
    /// Indexed [direction, face]; each row is a permutation of 0..5 and is passed to
    /// getTextureIndexes as the face to sample, so a rotated block shows the texture of another
    /// face slot. Row 0 is the identity.
    /// </summary>
    public int[,] TextureTransform = new int[,]
    {
        {0,1,2,3,4,5},
        {3,0,2,5,4,1},
        {4,1,0,3,5,2},
        {1,5,2,0,4,3},
        {2,1,5,3,0,4},
        {5,1,4,3,2,0}
    };

    /// <summary>
    /// Fills all six tables for every mask. A clear bit i means face i is visible, so its entries
    /// are appended in face order 0..5. For example, mask 62 (only bit v0 clear) gives the top
    /// face's six entries and then -1, while mask 63 puts -1 at slot 0.
    /// </summary>
    void initTriTable()
    {
        this.triTable = new int[64, 37];
        this.uvTable = new int[64, 37];
        this.faceTable = new int[64, 37];

        this.btriTable = new int[64, 73];
        this.buvTable = new int[64, 73];
        this.bfaceTable = new int[64, 73];

        // Face bits in the same order as the probes and baseFaceTable rows, so bit i and face i
        // name the same side.
        int[] cubicTable = { v0, v1, v2, v3, v4, v5 };

        for (int cubeindex = 0; cubeindex < 64; cubeindex++)
        {
            int j = 0;
            int k = 0;
            for (int i = 0; i < 6; i++)
            {
                if ((cubeindex & cubicTable[i]) == 0)
                {
                    // Front pair of triangles over the face quad, with uvTable recording which
                    // quad corner each vertex is.
                    triTable[cubeindex, j] = baseFaceTable[i, 0];
                    uvTable[cubeindex, j] = 0;
                    faceTable[cubeindex, j] = i;
                    j++;
                    triTable[cubeindex, j] = baseFaceTable[i, 1];
                    uvTable[cubeindex, j] = 1;
                    faceTable[cubeindex, j] = i;
                    j++;
                    triTable[cubeindex, j] = baseFaceTable[i, 2];
                    uvTable[cubeindex, j] = 2;
                    faceTable[cubeindex, j] = i;
                    j++;
                    triTable[cubeindex, j] = baseFaceTable[i, 2];
                    uvTable[cubeindex, j] = 2;
                    faceTable[cubeindex, j] = i;
                    j++;
                    triTable[cubeindex, j] = baseFaceTable[i, 3];
                    uvTable[cubeindex, j] = 3;
                    faceTable[cubeindex, j] = i;
                    j++;
                    triTable[cubeindex, j] = baseFaceTable[i, 0];
                    uvTable[cubeindex, j] = 0;
                    faceTable[cubeindex, j] = i;
                    j++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 0];
                    buvTable[cubeindex, k] = 0;
                    bfaceTable[cubeindex, k] = i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 1];
                    buvTable[cubeindex, k] = 1;
                    bfaceTable[cubeindex, k] = i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 2];
                    buvTable[cubeindex, k] = 2;
                    bfaceTable[cubeindex, k] = i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 2];
                    buvTable[cubeindex, k] = 2;
                    bfaceTable[cubeindex, k] = i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 3];
                    buvTable[cubeindex, k] = 3;
                    bfaceTable[cubeindex, k] = i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 0];
                    buvTable[cubeindex, k] = 0;
                    bfaceTable[cubeindex, k] = i;
                    k++;
                    // Second pair uses the reversed winding so the face also shows from the other
                    // side; the negated face index tells renderDoubleSide to treat these entries
                    // as the back layer.
                    btriTable[cubeindex, k] = baseFaceTable[i, 0];
                    buvTable[cubeindex, k] = 0;
                    bfaceTable[cubeindex, k] = -i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 3];
                    buvTable[cubeindex, k] = 3;
                    bfaceTable[cubeindex, k] = -i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 2];
                    buvTable[cubeindex, k] = 2;
                    bfaceTable[cubeindex, k] = -i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 2];
                    buvTable[cubeindex, k] = 2;
                    bfaceTable[cubeindex, k] = -i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 1];
                    buvTable[cubeindex, k] = 1;
                    bfaceTable[cubeindex, k] = -i;
                    k++;
                    btriTable[cubeindex, k] = baseFaceTable[i, 0];
                    buvTable[cubeindex, k] = 0;
                    bfaceTable[cubeindex, k] = -i;
                    k++;
                }
            }
            // Only the tri tables get the -1 terminator; the render loops stop on it, so the other
            // tables are never read past it.
            while (j < 37)
            {
                triTable[cubeindex, j] = -1;
                j++;
            }
            while (k < 73)
            {
                btriTable[cubeindex, k] = -1;
                k++;
            }
        }
    }

    /// <summary>
    /// Rebuilds chunk.mesh from scratch: the buffers are cleared, Render appends geometry, and
    /// mesh.Clear drops the old triangle list before a possibly shorter vertex list is set. UV
    /// channel 0 carries UV plus an animation value, channel 1 light and channel 2 texture indexes.
    /// </summary>
    public void RenderChunk(Chunk chunk)
    {
        buf.chunk = chunk;
        buf.newVertex.Clear();
        buf.mainUV.Clear();
        buf.lightData.Clear();
        buf.textureIndexes.Clear();
        buf.newColor.Clear();
        buf.newTri.Clear();

        Render(chunk);

        Mesh mesh = chunk.mesh;
        mesh.Clear();

        mesh.SetVertices(buf.newVertex);
        mesh.SetUVs(0, buf.mainUV);
        mesh.SetUVs(1, buf.lightData);
        mesh.SetUVs(2, buf.textureIndexes);
        mesh.SetColors(buf.newColor);
        mesh.SetTriangles(buf.newTri, 0);
    }

    /// <summary>
    /// Same clear, fill and upload sequence as RenderChunk, but for one block at the origin;
    /// buf.chunk is left as it was.
    /// </summary>
    public void RenderSingleBlock(Block b, Mesh mesh)
    {
        this.buf.newVertex.Clear();
        this.buf.mainUV.Clear();
        this.buf.lightData.Clear();
        this.buf.textureIndexes.Clear();
        this.buf.newColor.Clear();
        this.buf.newTri.Clear();

        RenderSingleBlockTris(b);

        mesh.Clear();

        mesh.SetVertices(this.buf.newVertex);
        mesh.SetUVs(0, this.buf.mainUV);
        mesh.SetUVs(1, this.buf.lightData);
        mesh.SetUVs(2, this.buf.textureIndexes);
        mesh.SetColors(this.buf.newColor);
        mesh.SetTriangles(this.buf.newTri, 0);
    }

    /// <summary>
    /// Walks the 16×16×16 chunk in z, x, y order, fetching biome data once per column since it
    /// depends only on x and z. A block with a custom renderBlock hook is skipped when the hook
    /// returns false; otherwise it still goes through cube meshing unless its render type is None.
    /// </summary>
    private void Render(Chunk chunk)
    {
        BlockDefinition blockdef, tmpblockdef;
        Block tmp;
        Block[] neighbours = new Block[6];

        for (int z = 0; z < 16; z++)
        {
            for (int x = 0; x < 16; x++)
            {
                Vector2i xz = chunk.pos.getXZ().add(x, z);
                BiomeData bd = WorldMap.getBiomeData(xz);

                for (int y = 0; y < 16; y++)
                {
                    Vector3i blockcoords = new Vector3i(x, y, z);

                    tmp = chunk.getBlock(blockcoords);

                    blockdef = Blocks.definitions[tmp.id];

                    if (blockdef.doRenderBlock)
                    {
                        if (!blockdef.renderBlock(this.buf, tmp, blockcoords))
                            continue;
                    }

                    if (blockdef.blockRenderType == BlockRenderType.None)
                        continue;

                    int cubeIndex = 0;

                    //Get neighbours
                    for(int i = 0; i < 6; i++)
                    {
                        // At chunk edges the offsets reach -1 or 16, so the lookup goes through
                        // getBlockSafe. The result is kept in neighbours[i] so face i can later
                        // read its light.
                        neighbours[i] = chunk.getBlockSafe(x + this.probes[i,0], y + this.probes[i,1], z + this.probes[i,2]);

                        tmpblockdef = neighbours[i].getDefinition();

                        // A set bit means the face is hidden: the neighbour is null, or a
                        // Block-type block in the same render group. A different group or render
                        // type leaves the face visible, so two solids of different groups both
                        // draw their shared face.
                        if ((neighbours[i].isNull()) || ((tmpblockdef.blockRenderType == BlockRenderType.Block) && (tmpblockdef.renderGroup == blockdef.renderGroup)))
                        {
                            cubeIndex |= this.probes[i, 3];
                        }
                    }

                    //No faces to draw, probably 
                    if (cubeIndex == 0x3F) { continue; }

                    // Tint comes from the column's biome and is written on every vertex of the
                    // block.
                    Color tint = blockdef.getColor(bd);

                    if (blockdef.renderBothSides)
                    {
                        renderDoubleSide(cubeIndex, tmp, neighbours, x, y, z, tint);
                    }
                    else
                    {
                        renderSingleSide(cubeIndex, tmp, neighbours, x, y, z, tint);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Renders a block alone with every face visible. The neighbours are fully lit air blocks and
    /// exist only to supply face light.
    /// </summary>
    private void RenderSingleBlockTris(Block b)
    {
        BlockDefinition def = b.getDefinition();

        Block[] neighbours = new Block[6];
        for (int i = 0; i < 6; i++)
        {
            neighbours[i] = new Block(Blocks.BLOCK_AIR, 15, 15);
        }

        // Mask 0 selects the table rows where all six faces are visible.
        int cubeIndex = 0;
        Vector3i blockcoords = new Vector3i(0, 0, 0);
        // Biome tint is taken from world column (0,0) rather than from any real position.
        Color tint = def.getColor(WorldMap.getBiomeData(new Vector2i(0, 0)));

        if (def.doRenderBlock)
        {
            if (!def.renderBlock(this.buf, b, blockcoords))
                return;
        }

        if (def.renderBothSides)
        {
            renderDoubleSide(cubeIndex, b, neighbours, 0, 0, 0, tint);
        }
        else
        {
            renderSingleSide(cubeIndex, b, neighbours, 0, 0, 0, tint);
        }
    }

    /// <summary>
    /// Emits one vertex per triTable entry until -1, so each triangle gets three fresh vertices and
    /// the index list is simply 0, 1, 2, ... in order, letting each face carry its own light. Every
    /// iteration adds exactly one entry to each of the six buffer lists, keeping them equal in
    /// length as the mesh upload needs.
    /// </summary>
    private void renderSingleSide(int cubeindex, Block b, Block[] neighbours, int x, int y, int z, Color tint)
    {
        int dir = b.getDirection();
        BlockDefinition def = b.getDefinition();

        for (int j = 0; this.triTable[cubeindex, j] != -1; j++)
        {
            this.buf.newVertex.Add(new Vector3(this.triCoords[this.triTable[cubeindex, j], 0] + x,
                                            this.triCoords[this.triTable[cubeindex, j], 1] + y,
                                            this.triCoords[this.triTable[cubeindex, j], 2] + z));
            this.buf.newColor.Add(tint);

            int face = this.faceTable[cubeindex, j];

            // The table's quad corner is remapped by block direction and face before the UV is
            // picked; for example, direction 0, face 5, corner 0 maps to index 1, which is UV
            // (0,0).
            Vector2 uvc = this.UVCoords[this.UVCoordTransform[dir, face, this.uvTable[cubeindex, j]]];

            Vector4 textureIndexes = def.getTextureIndexes(b, this.TextureTransform[dir, face]);

            Vector3 awith_time = uvc;
            // Division binds first, so z is frameCount plus 0.5 / framesPerSecond; 4 frames at 2
            // per second give 4.25. Because 0.5f is a float, the division is floating point, and a
            // framesPerSecond of zero yields infinity rather than an exception.
            awith_time.z = def.frameCount + 0.5f / def.framesPerSecond;

            this.buf.mainUV.Add(awith_time);

            this.buf.textureIndexes.Add(textureIndexes);

            // Light is read from the neighbour across this face, which relies on probes and
            // baseFaceTable sharing row order; z is 1 for blended animation, otherwise 0.
            if (def.blendAnimation)
            {
                this.buf.lightData.Add(new Vector3(neighbours[face].getSunLightFloat(),
                                                neighbours[face].getLightFloat(),
                                                1f));
            }
            else
            {
                this.buf.lightData.Add(new Vector3(neighbours[face].getSunLightFloat(),
                                                neighbours[face].getLightFloat(),
                                                0f));
            }

            this.buf.newTri.Add(this.buf.newVertex.Count - 1);
        }
    }

    /// <summary>
    /// Works like renderSingleSide but over btriTable, so each visible face is drawn twice with
    /// opposite winding.
    /// </summary>
    private void renderDoubleSide(int cubeindex, Block b, Block[] neighbours, int x, int y, int z, Color tint)
    {
        int dir = b.getDirection();
        BlockDefinition def = b.getDefinition();

        for (int j = 0; this.btriTable[cubeindex, j] != -1; j++)
        {
            this.buf.newColor.Add(tint);

            int face = this.bfaceTable[cubeindex, j];

            // Back entries are shifted 0.01 against MageLands.Directions_vectors[face], so the two
            // layers do not share a plane. They are lit with the block's own light instead of the
            // neighbour's.
            if(face < 0)
            {
                face = -face;
                this.buf.newVertex.Add(new Vector3(this.triCoords[btriTable[cubeindex, j], 0] + x - MageLands.Directions_vectors[face].x * 0.01f,
                                             this.triCoords[btriTable[cubeindex, j], 1] + y - MageLands.Directions_vectors[face].y * 0.01f,
                                             this.triCoords[btriTable[cubeindex, j], 2] + z - MageLands.Directions_vectors[face].z * 0.01f));

                if (def.blendAnimation)
                {
                    this.buf.lightData.Add(new Vector3(b.getSunLightFloat(),
                                                b.getLightFloat(),
                                                0f));
                }
                else
                {
                    this.buf.lightData.Add(new Vector3(b.getSunLightFloat(),
                                                b.getLightFloat(),
                                                1f));
                }

            }
            else
            {
                // Front entries match renderSingleSide: the table position and the neighbour's
                // light.
                this.buf.newVertex.Add(new Vector3(this.triCoords[this.btriTable[cubeindex, j], 0] + x,
                                            this.triCoords[this.btriTable[cubeindex, j], 1] + y,
                                            this.triCoords[this.btriTable[cubeindex, j], 2] + z));

                if (def.blendAnimation)
                {
                    this.buf.lightData.Add(new Vector3(neighbours[face].getSunLightFloat(),
                                                neighbours[face].getLightFloat(),
                                                1f));
                }
                else
                {
                    this.buf.lightData.Add(new Vector3(neighbours[face].getSunLightFloat(),
                                                neighbours[face].getLightFloat(),
                                                0f));
                }

            }

            // For back entries the face index has already been made positive here, so both layers
            // use the same UV and texture transform for that face.
            Vector2 uvc = this.UVCoords[this.UVCoordTransform[dir, face, this.buvTable[cubeindex, j]]];

            Vector4 textureIndexes = def.getTextureIndexes(b, this.TextureTransform[dir, face]);

            Vector3 awith_time = uvc;
            awith_time.z = def.frameCount + 0.5f / def.framesPerSecond;

            this.buf.mainUV.Add(awith_time);
            this.buf.textureIndexes.Add(textureIndexes);

            this.buf.newTri.Add(this.buf.newVertex.Count - 1);
        }
    }

    /// <summary>
    /// Produces the same per-vertex data as renderSingleSide for the given mask, and returns true
    /// in every case.
    /// </summary>
    private bool GetVerts(int x, int y, int z, int cubeindex, Block b, Color tint, Block[] neighbours)
    {
        BlockDefinition def = b.getDefinition();
        int dir = b.getDirection();
        for (int j = 0; this.triTable[cubeindex, j] != -1; j++)
        {
            this.buf.newVertex.Add(new Vector3(this.triCoords[this.triTable[cubeindex, j], 0] + x,
                                            this.triCoords[this.triTable[cubeindex, j], 1] + y,
                                            this.triCoords[this.triTable[cubeindex, j], 2] + z));
            this.buf.newColor.Add(tint);

            int face = this.faceTable[cubeindex, j];

            Vector2 uvc = this.UVCoords[this.UVCoordTransform[dir, face, this.uvTable[cubeindex, j]]];
            Vector4 textureIndexes = def.getTextureIndexes(b, this.TextureTransform[dir, face]);

            Vector3 awith_time = uvc;
            awith_time.z = def.frameCount + 0.5f / def.framesPerSecond;
            this.buf.mainUV.Add(awith_time);

            this.buf.textureIndexes.Add(textureIndexes);

            if (def.blendAnimation)
            {
                this.buf.lightData.Add(new Vector3(neighbours[face].getSunLightFloat(),
                                                neighbours[face].getLightFloat(),
                                                1f));
            }
            else
            {
                this.buf.lightData.Add(new Vector3(neighbours[face].getSunLightFloat(),
                                                neighbours[face].getLightFloat(),
                                                0f));
            }

            this.buf.newTri.Add(this.buf.newVertex.Count - 1);
        }
        return true;
    }

    /// <summary>
    /// Computes per-vertex tangents from triangle positions and UVs. Each triangle's s and t
    /// directions are summed onto its three vertices; each sum is then made orthogonal to the
    /// vertex normal, and w is set to ±1 for handedness. fTriangles must hold index triples, and
    /// fUV, fNormals and fTangents need at least as many entries as fVertices.
    /// </summary>
    private void SolveTangents(ref Vector4[] fTangents, ref int[] fTriangles, ref Vector3[] fVertices, ref Vector2[] fUV, ref Vector3[] fNormals)
    {
        int vertexCount = fVertices.Length;
        int triangleCount = fTriangles.Length;
        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        for (long tri = 0; tri < triangleCount; tri += 3)
        {
            long i1 = fTriangles[tri];
            long i2 = fTriangles[tri + 1];
            long i3 = fTriangles[tri + 2];

            Vector3 p1 = fVertices[i1];
            Vector3 p2 = fVertices[i2];
            Vector3 p3 = fVertices[i3];

            Vector2 w1 = fUV[i1];
            Vector2 w2 = fUV[i2];
            Vector2 w3 = fUV[i3];

            float x1 = p2.x - p1.x;
            float x2 = p3.x - p1.x;
            float y1 = p2.y - p1.y;
            float y2 = p3.y - p1.y;
            float z1 = p2.z - p1.z;
            float z2 = p3.z - p1.z;

            float s1 = w2.x - w1.x;
            float s2 = w3.x - w1.x;
            float t1 = w2.y - w1.y;
            float t2 = w3.y - w1.y;

            // Inverse of the UV triangle's determinant; a UV triangle of zero area makes it
            // infinite, and the summed tangents of its vertices become non-finite.
            float r = 1f / (s1 * t2 - s2 * t1);

            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }

        for (long index = 0; index < vertexCount; index++)
        {
            Vector3 normal = fNormals[index];
            Vector3 tangent = tan1[index];
            // Removes the normal's component from the summed tangent and normalizes; for example,
            // normal (0,1,0) and tangent (1,1,0) give (1,0,0).
            Vector3 orthogonal = (tangent - normal * Vector3.Dot(normal, tangent)).normalized;
            fTangents[index] = new Vector4(orthogonal.x, orthogonal.y, orthogonal.z);
            // w is -1 when the summed t direction points against cross(normal, tangent), otherwise
            // 1.
            fTangents[index].w = (Vector3.Dot(Vector3.Cross(normal, tangent), tan2[index]) < 0f) ? -1f : 1f;
        }
    }
}
