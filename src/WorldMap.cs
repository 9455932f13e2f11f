/*
 * Stores the loaded world and finds things in it. It keeps 256 by 256 height regions in heights,
 * super chunks holding chunks in superChunkMap, a pool of recycled chunks, a stack of dirty
 * chunks, and a compact list of active chunks. Lookups first reduce a world position to a region
 * or super chunk key, then index that container with the position modulo 256. getBlock and
 * getChunk return null results when the super chunk is absent, while the AlwaysMake and height
 * paths create whatever is missing.
 */
using System.Collections.Generic;

using UnityEngine;

public static class WorldMap
{
    public static GameObject gameObjectTemplate;

    public static Dictionary<int, WorldHeightChunk> heights = new Dictionary<int, WorldHeightChunk>();

    public const int WORLD_SIZE = 1000;
    public const int WORLD_CELL = 100;
    public static Dictionary<long, SuperChunk> superChunkMap = new Dictionary<long, SuperChunk>();

    public static Stack<Chunk> dirtyChunks = new Stack<Chunk>();

    public static List<Chunk> activeChunks = new List<Chunk>();
    /// <summary>
    /// Number of live entries at the front of activeChunks; slots from here up to Count are free
    /// and are reused before the list grows.
    /// </summary>
    public static int activeChunkTop = 0;

    public static Stack<Chunk> chunkPool = new Stack<Chunk>();

    /// <summary>
    /// Seconds left until the next pass over the active chunks.
    /// </summary>
    public static float updateDTime = 1;

    /// <summary>
    /// Runs a pass at most about once per second of deltaTime. The timer gets 1 added back rather
    /// than being reset, so a 1.3 second frame leaves 0.7 before the next pass. i advances only
    /// when update returns true; otherwise the same slot is read again, which covers a slot that
    /// unregisterActiveChunk has refilled with the last active chunk. The pass stops at the end of
    /// the list or at a null slot.
    /// </summary>
    public static void updateActiveChunks(float deltaTime)
    {
        updateDTime -= deltaTime;
        if (updateDTime < 0)
        {

            int i = 0;
            while (i < activeChunkTop)
            {
                if (activeChunks[i].update())
                {
                    i++;
                }
                if (activeChunks.Count <= i) break;
                if (activeChunks[i] == null) break;
            }
            updateDTime += 1;
        }
    }
    /// <summary>
    /// An index of -1 marks an inactive chunk, so registering twice is ignored. The index is stored
    /// on the chunk so removal needs no search.
    /// </summary>
    public static void registerActiveChunk(Chunk c)
    {
        if (c.activeChunksIndex != -1) return;
        if (activeChunks.Count <= activeChunkTop)
        {
            activeChunks.Add(c);
            c.activeChunksIndex = activeChunkTop;
            activeChunkTop++;
        }
        else
        {
            activeChunks[activeChunkTop] = c;
            c.activeChunksIndex = activeChunkTop;
            activeChunkTop++;
        }
    }
    /// <summary>
    /// Removes in constant time by moving the last active chunk into the freed slot and nulling the
    /// old last slot. Example: with three active chunks, removing index 0 moves the chunk at index
    /// 2 to index 0 and lowers top to 2. When c is itself last, it ends with -1. A chunk that is
    /// not active, or whose index points elsewhere, is logged and left alone.
    /// </summary>
    public static void unregisterActiveChunk(Chunk c)
    {
        if (c.activeChunksIndex == -1)
        {
            Debug.Log("This chunk is not active! " + c);
            return;
        }
        if (!object.ReferenceEquals(activeChunks[c.activeChunksIndex], c))
        {
            Debug.Log("This chunk has invalid index! " + c);
            return;
        }
        activeChunkTop--;
        activeChunks[activeChunkTop].activeChunksIndex = c.activeChunksIndex;
        activeChunks[c.activeChunksIndex] = activeChunks[activeChunkTop];
        activeChunks[activeChunkTop] = null;
        c.activeChunksIndex = -1;
    }
    public static GameObject makeGameObject(Vector3i v)
    {
        // The instance is placed at the centre of the cell at v.
        GameObject o = Object.Instantiate(gameObjectTemplate, new Vector3(v.x + 0.5f, v.y + 0.5f, v.z + 0.5f), Quaternion.identity);
        o.name = "go" + v;
        return o;
    }



    /// <summary>
    /// Finds or creates the height region holding column v. A new region is added to heights before
    /// loading from WorldSave, and is generated from its world-space corner only when no saved copy
    /// loads.
    /// </summary>
    public static WorldHeightChunk getWHC(Vector2i v)
    {
        Vector2i v1 = v.floor(256) / 256;
        Vector2i v2 = v1.toUnsigned();
        int k = v2.toArrCoords(16384 * 8192);
        WorldHeightChunk result;

        if (!heights.TryGetValue(k, out result))
        {
            result = new WorldHeightChunk(v1);
            heights.Add(k, result);
            if (!WorldSave.loadHeightMap(result))
            {
                result.generate(v.floor(256));
            }
        }
        return result;
    }

    public static BiomeData getBiomeData(Vector2i v)
    {
        WorldHeightChunk wc = getWHC(v);
        Vector2i j = v % 256;
        int k = j.toArrCoords(256);
        return wc.biomeData[k];
    }

    public static int getHighestBlock(Vector2i v)
    {
        WorldHeightChunk wc = getWHC(v);

        Vector2i j = v % 256;
        int k = j.toArrCoords(256);
        return wc.topBlocks[k];
    }
    public static void setHighestBlock(Vector3i v)
    {
        setHighestBlock(new Vector2i(v.x, v.z), v.y);
    }
    public static void setHighestBlock(Vector2i v, int h)
    {
        WorldHeightChunk wc = getWHC(v);

        Vector2i j = v % 256;
        int k = j.toArrCoords(256);
        wc.topBlocks[k] = h;
    }
    public static void setHighestBlockIfHigher(Vector3i v)
    {
        setHighestBlockIfHigher(new Vector2i(v.x, v.z), v.y);
    }
    public static void setHighestBlockIfHigher(Vector2i v, int h)
    {
        WorldHeightChunk wc = getWHC(v);

        Vector2i j = v % 256;
        int k = j.toArrCoords(256);
        if (wc.topBlocks[k] < h)
        {
            wc.topBlocks[k] = h;
        }

    }
    public static bool getGenerated2D(Vector2i v)
    {
        WorldHeightChunk wc = getWHC(v);

        // Selects the chunk column inside the region, so all cells of one 16 by 16 chunk column
        // share one flag.
        Vector2i j = v % 256 / 16;
        int k = j.toArrCoords(16);
        return wc.generatedChunks[k];
    }

    public static void setGenerated2D(Vector2i v)
    {
        WorldHeightChunk wc = getWHC(v);

        Vector2i j = v % 256 / 16;
        int k = j.toArrCoords(16);
        wc.generatedChunks[k] = true;
    }

    public static SuperChunk getSuperChunk(Vector3i v)
    {
        v = v.toUnsigned() / 256;

        SuperChunk result;
        if (superChunkMap.TryGetValue(v.toArrCoordsLong(65536), out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Dictionary.Add throws when the key already exists, so callers check getSuperChunk first, as
    /// getChunkAlwaysMake does. The super chunk itself receives v unchanged.
    /// </summary>
    public static SuperChunk makeSuperChunk(Vector3i v)
    {
        SuperChunk result = new SuperChunk(v);

        v = v.toUnsigned() / 256;
        superChunkMap.Add(v.toArrCoordsLong(65536), result);
        return result;
    }

    public static Chunk getChunk(Vector3i v)
    {
        SuperChunk s = getSuperChunk(v);
        if (s == null) return null;

        return s.getChunk(v % 256);
    }

    /// <summary>
    /// The chunk leaves its super chunk and goes to chunkPool for makeChunk to reuse; nothing
    /// happens when its super chunk is gone.
    /// </summary>
    public static void removeChunk(Chunk c)
    {
        SuperChunk s = getSuperChunk(c.pos);
        if (s == null) return;
        s.removeChunk((c.pos) % 256);
        chunkPool.Push(c);
        c.pooled = true;
    }

    /// <summary>
    /// Pooled chunks are reset for v with prepareChunk rather than newly allocated.
    /// </summary>
    public static Chunk makeChunk(Vector3i v)
    {
        if (chunkPool.Count > 0)
        {
            Chunk c = chunkPool.Pop();
            c.prepareChunk(v);
            return c;
        }
        else
        {
            return new Chunk(v);
        }
    }


    public static Chunk getChunkAlwaysMake(Vector3i v)
    {
        SuperChunk s = getSuperChunk(v);
        if (s == null) s = makeSuperChunk(v.floor(256));
        return s.getChunkAlwaysMake(v % 256);
    }

    /// <summary>
    /// Reads never create super chunks: a position that is not loaded gives Block.nullBlock.
    /// </summary>
    public static Block getBlock(Vector3i v)
    {
        SuperChunk s = getSuperChunk(v);
        if (s == null) return Block.nullBlock;
        return s.getBlock(v % 256);
    }

    /// <summary>
    /// Writes through the chunk's own setBlock with the position modulo 16, does none of
    /// World.setBlock's lighting work, and creates the chunk when needed.
    /// </summary>
    public static bool setBlock(Vector3i v, Block block)
    {
        Chunk c = getChunkAlwaysMake(v);

        return c.setBlock(v % 16, block);
    }
}
