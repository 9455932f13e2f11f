/*
 * Holds one 16×16×16 block cell of the world, its links to the six adjacent chunks, its scene
 * object and its mesh. prepareChunk places a new or reused chunk at a position, links it both ways
 * with existing neighbours, loads any save and queues it. updateGenerator then generates or
 * re-renders it, and update unloads it once the player is far away. Block writes mark this chunk
 * dirty, and also any neighbour whose shared face they touch; dirty generated chunks are pushed
 * onto WorldMap.dirtyChunks. getBlockSafe and setBlockSafe accept coordinates outside 0..15 and
 * pass them to the adjacent chunk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chunk {
    /// <summary>
    /// Incremented by both constructors and never decremented here, so it counts every Chunk ever
    /// built.
    /// </summary>
    public static int count = 0;
    /// <summary>
    /// Flat 4096-cell array indexed through Vector3i.toArrCoords(16); each local coordinate must
    /// lie in 0..15.
    /// </summary>
    public Block[] blocks = new Block[16 * 16 * 16];
    public List<ExtBlock>[] extBlocks = new List<ExtBlock>[16];
    public Vector3i pos;
    public bool dirty;
    public bool generated;
    public bool pooled;
    public bool lighted;
    public bool loaded;
    public int activeChunksIndex = -1;
    public GameObject gameObject;
    public Transform gameObjectTransform;
    public Mesh mesh;
    /// <summary>
    /// Indexed by direction, as getBlockSafe shows: 0 is +y, 1 is +z, 2 is +x, 3 is -z, 4 is -x, 5
    /// is -y. MageLands.Directions_negative maps each index to the opposite side, and a null slot
    /// means no adjacent chunk is linked.
    /// </summary>
    public Chunk[] neighbours = new Chunk[6];
    /// <summary>
    /// Per side, whether the linked neighbour counts as generated. updateGenerator sets it on
    /// neighbours, unload clears it, and the lighting pass reads it before pulling light across a
    /// face.
    /// </summary>
    public bool[] neighboursAreGenerated = new bool[6];

    

    public Chunk() {
        count++;
    }

    public Chunk(Vector3i pos) {
        count++;
        this.gameObject = WorldMap.makeGameObject(pos);
        this.gameObjectTransform = this.gameObject.transform;
        this.mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
        prepareChunk(pos);
    }

    public override String ToString() {
        return "chunk@" + pos + " generated=" + generated + " dirty=" + dirty;
    }

    /// <summary>
    /// With forceAdd the chunk is pushed even when it is already dirty, so it can appear on the
    /// stack more than once. Otherwise it is pushed only on the change from clean to dirty. In both
    /// cases an ungenerated chunk is only flagged, not pushed.
    /// </summary>
    public void setDirty(bool dirty, bool forceAdd = false) {
        if (forceAdd) {
            if (generated) {
                WorldMap.dirtyChunks.Push(this);
            }
            this.dirty = dirty;
        } else if (!this.dirty && dirty) {
            if (generated) {
                WorldMap.dirtyChunks.Push(this);
            }
            this.dirty = true;
        } else {
            this.dirty = dirty;
        }
    }

    /// <summary>
    /// Each neighbour found here links back to this chunk on its opposite side and is marked dirty,
    /// so updateGenerator will re-render it.
    /// </summary>
    public void prepareChunk(Vector3i pos) {
        this.pos = pos;
        Chunk c;
        for (int i = 0; i < 6; ++i) {
            c = WorldMap.getChunk(pos + MageLands.Directions_vectors[i] * 16);
            if (c == null) {
                neighboursAreGenerated[i] = false;
            } else {
                neighboursAreGenerated[i] = c.generated;
                c.neighbours[MageLands.Directions_negative[i]] = this;
                c.setDirty(true);
            }
            this.neighbours[i] = c;

        }
        this.gameObjectTransform.position = new Vector3(pos.x + 0.5f, pos.y + 0.5f, pos.z + 0.5f);
        this.gameObject.name = "go" + pos;
        mesh.Clear();

        // A successful load also clears pooled, so the wipe below runs only for a reused chunk
        // that had no save.
        if (WorldSave.loadChunk(this)) {
            pooled = false;
            loaded = true;
        } else {
            loaded = false;
            // A reused pooled chunk with no save is wiped to null blocks so stale blocks from its
            // previous position are not kept.
            if (pooled) {
                Block b = new Block(Blocks.BLOCK_NULL);
                for (int i = 0; i < MageLands.CHUNK_SIZE3; ++i) {
                    blocks[i] = b;
                }
                generated = false;
                pooled = false;
            }
        }
        // Forced so the chunk is queued even if its dirty flag was left set; since setDirty pushes
        // only generated chunks, an ungenerated one waits for updateGenerator.
        setDirty(true, true);
        gameObject.SetActive(true);
        WorldMap.registerActiveChunk(this);
    }

    /// <summary>
    /// Neighbour links and each neighbour's flag for this side are cleared before saving, so no
    /// neighbour keeps reading or lighting through the chunk after it leaves the map.
    /// </summary>
    public void unload() {
        WorldMap.unregisterActiveChunk(this);


        for (int i = 0; i < 6; ++i) {
            if (neighbours[i] != null) {
                neighbours[i].neighbours[MageLands.Directions_negative[i]] = null;
                neighbours[i].neighboursAreGenerated[MageLands.Directions_negative[i]] = false;
                neighbours[i] = null;
            }
        }

        WorldSave.saveChunk(this);

        WorldMap.removeChunk(this);


        dirty = false;
        generated = false;


        gameObject.SetActive(false);

    }

    /// <summary>
    /// Returns true when it did work: it rendered a dirty generated chunk or brought an ungenerated
    /// one up to generated. Pooled chunks return false.
    /// </summary>
    public bool updateGenerator() {

        if (pooled) {
            return false;
        }
        bool updated = false;

        if (generated) {
            if (dirty) {
                MageLands.blockRenderer.RenderChunk(this);
                dirty = false;
                updated = true;
            }
        } else {
            if (!loaded) {
                WorldSave.loadChunk(this);
                loaded = true;
            }
            // Checked again after loading, so generate runs only if generated is still false once
            // the save has been read.
            if (!generated) {
                generate();
            }

            // Each neighbour is told once that this side is now generated and is force-queued, so
            // its rendering and lighting can take this chunk into account.
            for (int i = 0; i < 6; ++i) {
                if (neighbours[i] != null) {
                    if (!neighbours[i].neighboursAreGenerated[MageLands.Directions_negative[i]]) {
                        neighbours[i].neighboursAreGenerated[MageLands.Directions_negative[i]] = true;
                        neighbours[i].setDirty(true, true);
                    }
                }
            }
            updated = true;
        }
        return updated;
    }

    /// <summary>
    /// Returns false only when the chunk unloaded itself; pooled chunks report true.
    /// </summary>
    public bool update() {

        if (pooled) {
            return true;
        }
        // Only horizontal distance is measured, from the player to the chunk's pos. For example,
        // with the player at x=200, z=0 and the chunk at x=32, z=0, the distance is 168, which is
        // beyond 160, so the chunk unloads.
        Vector2 km = new Vector2(World.player.pos.x - pos.x, World.player.pos.z - pos.z);
        if (km.magnitude > 160f) {
            unload();
            for (int i = 0; i < 6; ++i) {
                if (neighbours[i] != null) {
                    if (neighbours[i].neighboursAreGenerated[MageLands.Directions_negative[i]]) {
                        neighbours[i].neighboursAreGenerated[MageLands.Directions_negative[i]] = false;
                        neighbours[i].neighbours[MageLands.Directions_negative[i]] = null;
                    }
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// setDirty is forced after generated is set, so this call is what actually pushes the chunk
    /// onto the dirty stack.
    /// </summary>
    public void generate() {
        ChunkGenerator.generateChunk3D(this);
        generated = true;
        setDirty(true, true);
    }

    public Block getBlock(int x, int y, int z) {
        return getBlock(new Vector3i(x, y, z));
    }

    public Block getBlock(Vector3i v) {
        return blocks[v.toArrCoords(16)];
    }

    public Block getBlockSafe(int x, int y, int z) {
        return getBlockSafe(new Vector3i(x, y, z));
    }

    /// <summary>
    /// Each call fixes one out-of-range axis and leaves the rest to recursion. For example, (-1,
    /// 20, 3) goes to the -x neighbour as (15, 20, 3), which passes it to its +y neighbour as (15,
    /// 4, 3). A missing neighbour along the way yields Block.nullBlock.
    /// </summary>
    public Block getBlockSafe(Vector3i v) {
        if (v.x < 0) {
            if (neighbours[4] == null) {
                return Block.nullBlock;
            } else {
                v.x += 16;
                return neighbours[4].getBlockSafe(v);
            }
        } else if (v.x >= 16) {
            if (neighbours[2] == null) {
                return Block.nullBlock;
            } else {
                v.x -= 16;
                return neighbours[2].getBlockSafe(v);
            }
        } else if (v.y < 0) {
            if (neighbours[5] == null) {
                return Block.nullBlock;
            } else {
                v.y += 16;
                return neighbours[5].getBlockSafe(v);
            }
        } else if (v.y >= 16) {
            if (neighbours[0] == null) {
                return Block.nullBlock;
            } else {
                v.y -= 16;
                return neighbours[0].getBlockSafe(v);
            }
        } else if (v.z < 0) {
            if (neighbours[3] == null) {
                return Block.nullBlock;
            } else {
                v.z += 16;
                return neighbours[3].getBlockSafe(v);
            }
        } else if (v.z >= 16) {
            if (neighbours[1] == null) {
                return Block.nullBlock;
            } else {
                v.z -= 16;
                return neighbours[1].getBlockSafe(v);
            }
        } else {
            return blocks[v.toArrCoords(16)];
        }
    }

    /// <summary>
    /// Returns the chunk that finally stored the block. If the adjacent chunk is missing it is
    /// created first, and the neighbours[...] access that follows relies on that creation linking
    /// it to this chunk, as prepareChunk does for existing neighbours.
    /// </summary>
    public Chunk setBlockSafe(Vector3i v, Block b) {
        if (v.x < 0) {
            v.x += 16;
            if (neighbours[4] == null) {
                WorldMap.getChunkAlwaysMake(pos.add(-16, 0, 0));
            }
                return neighbours[4].setBlockSafe(v, b);
            
        } else if (v.x >= 16) {
            v.x -= 16;
            if (neighbours[2] == null) {
                WorldMap.getChunkAlwaysMake(pos.add(16, 0, 0));
            }
                return neighbours[2].setBlockSafe(v, b);
            
        } else if (v.y < 0) {
            v.y += 16;
            if (neighbours[5] == null) {
                WorldMap.getChunkAlwaysMake(pos.add(0, -16, 0));
            }
                return neighbours[5].setBlockSafe(v, b);
            
        } else if (v.y >= 16) {
            v.y -= 16;
            if (neighbours[0] == null) {
                WorldMap.getChunkAlwaysMake(pos.add(0, 16, 0));
            }
                return neighbours[0].setBlockSafe(v, b);
            
        } else if (v.z < 0) {
            v.z += 16;
            if (neighbours[3] == null) {
                WorldMap.getChunkAlwaysMake(pos.add(0, 0, -16));
            }
                return neighbours[3].setBlockSafe(v, b);
            
        } else if (v.z >= 16) {
            v.z -= 16;
            if (neighbours[1] == null) {
                WorldMap.getChunkAlwaysMake(pos.add(0, 0, 16));
            }
                return neighbours[1].setBlockSafe(v, b);
            
        } else {
            // Besides this chunk, a neighbour is dirtied when the cell lies on the face they
            // share; for example, x == 0 dirties the -x neighbour.
            blocks[v.toArrCoords(16)] = b;
            setDirty(true);
            if (v.x == 0 && neighbours[4] != null) {
                neighbours[4].setDirty(true);
            }
            if (v.x == 15 && neighbours[2] != null) {
                neighbours[2].setDirty(true);
            }
            if (v.y == 0 && neighbours[5] != null) {
                neighbours[5].setDirty(true);
            }
            if (v.y == 15 && neighbours[0] != null) {
                neighbours[0].setDirty(true);
            }
            if (v.z == 0 && neighbours[3] != null) {
                neighbours[3].setDirty(true);
            }
            if (v.z == 15 && neighbours[1] != null) {
                neighbours[1].setDirty(true);
            }
            return this;
        }
    }

    public bool setBlock(int x, int y, int z, Block block) {
        return setBlock(new Vector3i(x, y, z), block);
    }

    /// <summary>
    /// Dirties chunks the same way as setBlockSafe, but the coordinates must already be in 0..15;
    /// it always returns true.
    /// </summary>
    public bool setBlock(Vector3i v, Block block) {
        blocks[v.toArrCoords(16)] = block;
        setDirty(true);
        if (v.x == 0 && neighbours[4] != null) {
            neighbours[4].setDirty(true);
        }
        if (v.x == 15 && neighbours[2] != null) {
            neighbours[2].setDirty(true);
        }
        if (v.y == 0 && neighbours[5] != null) {
            neighbours[5].setDirty(true);
        }
        if (v.y == 15 && neighbours[0] != null) {
            neighbours[0].setDirty(true);
        }
        if (v.z == 0 && neighbours[3] != null) {
            neighbours[3].setDirty(true);
        }
        if (v.z == 15 && neighbours[1] != null) {
            neighbours[1].setDirty(true);
        }
        return true;
    }


}
