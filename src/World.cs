/*
 * Holds the shared world state and drives it. update handles each frame's chunk activity, player
 * and entity movement and a limited amount of chunk generation. setBlock edits one cell and
 * repairs sunlight and block light around it. Lighting work goes through two static scratch
 * stacks: setBlock fills lightingStack with cells whose light must be removed,
 * traverse_downgradient_remove_lighting spreads that removal and collects the surviving light into
 * relightingStack, and relight floods light back out from those cells. initialize must run before
 * update or setBlock, because it sets the transforms, the material and the direction probes they
 * read.
 */
using System.Collections.Generic;

using UnityEngine;

public static class World
{
    public static Material terrainMaterial;

    /// <summary>
    /// Chunk offsets in chunk units, ordered by GenerateDirections from nearest to farthest; update
    /// walks them to choose which chunks around the player get generator time.
    /// </summary>
    public static List<Vector3i> renderBlockDirectionProbes = new List<Vector3i>();
    public static List<Entity> entities = new List<Entity>();

    public static Transform playerTransform;
    public static Transform cameraTransform;

    public static Entity player;
    public static Block getBlock(Vector3i pos)
    {
        return WorldMap.getBlock(pos);
    }

    /// <summary>
    /// Scratch queues shared by every setBlock call. Entries are cell coordinates local to the
    /// edited chunk and are read in insertion order, so work spreads breadth first; each array
    /// holds 65536 cells.
    /// </summary>
    static Vector3i[] lightingStack = new Vector3i[1024 * 64];
    static Vector3i[] relightingStack = new Vector3i[1024 * 64];
    /// <summary>
    /// Only the player receives the camera rotation and dir; entities get the identity rotation and
    /// a zero direction. Any updateGenerator call that returns true ends this call at once, so the
    /// remaining dirty chunks and probes wait for a later frame.
    /// </summary>
    public static void update(float deltaTime, Vector3 dir)
    {
        Vector3 v3 = playerTransform.position;
        Vector3i pos = (Vector3i)v3;

        WorldMap.updateActiveChunks(deltaTime);

        Chunk c = WorldMap.getChunkAlwaysMake(pos);
        c.updateGenerator();
        Quaternion quat = cameraTransform.rotation;

        player.update(deltaTime, quat, dir);

        foreach (Entity item in entities)
        {
            item.update(deltaTime, Quaternion.identity, Vector3.zero);
        }

        // Dirty chunks are popped and handled one by one until a generator call returns true or
        // the stack is empty.
        if (WorldMap.dirtyChunks.Count > 0)
        {
            c = WorldMap.dirtyChunks.Pop();
            while (c != null)
            {
                if (c.updateGenerator()) return;
                if (WorldMap.dirtyChunks.Count == 0) break;
                c = WorldMap.dirtyChunks.Pop();
            }
        }
        foreach (Vector3i item in renderBlockDirectionProbes)
        {
            // Probes are in chunk units, so multiplying by 16 gives a world offset from the
            // player; for example, (1,0,0) selects the chunk 16 blocks along x.
            Vector3i itemOff = item * 16;
            c = WorldMap.getChunkAlwaysMake(pos + itemOff);
            for (int i = 0; i < 6; i++)
            {
                // A probe chunk gets updateGenerator calls only for its non-null neighbour slots,
                // one call per such slot.
                if (c.neighbours[i] == null) continue;
                if (c.updateGenerator()) return;
            }
        }
    }

    /// <summary>
    /// Fills renderBlockDirectionProbes with all 729 offsets from -4 to 4 on each axis, bucketed by
    /// the weighted distance |a| + 4|b| + |c|. Vertical steps count four times, so (1,0,0) has
    /// distance 1 but (0,1,0) has 4 and comes after every offset of distance 1 to 3. The largest
    /// distance is 24, which fits easily in 256 buckets. Offsets with the same distance keep loop
    /// order, and the list is appended to, never cleared.
    /// </summary>
    public static void GenerateDirections()
    {
        List<Vector3i>[] directions = new List<Vector3i>[256];
        for (int a = -4; a <= 4; a++)
        {
            for (int b = -4; b <= 4; b++)
            {
                for (int c = -4; c <= 4; c++)
                {
                    int l = Mathf.Abs(a) + Mathf.Abs(b * 4) + Mathf.Abs(c);
                    if (directions[l] == null)
                    {
                        directions[l] = new List<Vector3i>();
                    }
                    directions[l].Add(new Vector3i(a, b, c));
                }
            }
        }
        for (int i = 0; i < 256; i++)
        {
            if (directions[i] == null) continue;
            foreach (Vector3i item in directions[i])
            {
                renderBlockDirectionProbes.Add(item);
            }
        }
    }
    /// <summary>
    /// The order of setup steps matters. Mods are added after initTextures and initialised before
    /// loadTextures, and the atlas is bound to the terrain material only after loading. Last, the
    /// player is lifted to four blocks above the biome height at its x and z, which loads or
    /// creates that height region.
    /// </summary>
    public static void initialize(GameObject prefab, Transform _cameraTransform, Transform _playerTransform, Material _terrainMaterial)
    {
        WorldMap.gameObjectTemplate = prefab;
        terrainMaterial = _terrainMaterial;
        cameraTransform = _cameraTransform;
        playerTransform = _playerTransform;

        MageLands.blockRenderer = new BlockRenderer();

        ChunkGenerator.initialize();
        GenerateDirections();

        MageLands.initTextures();
        MageLands.mods.Add(new BaseMod());
        MageLands.mods.Add(new MLModTrees());
        MageLands.initMods();

        MageLands.loadTextures();
        terrainMaterial.SetTexture("_MainTex", MageLands.mainAtlas);

        int x, z;
        x = (int)playerTransform.position.x;
        z = (int)playerTransform.position.z;
        BiomeData bd = WorldMap.getBiomeData(new Vector2i(x, z));
        playerTransform.position = new Vector3(playerTransform.position.x, bd.height + 4, playerTransform.position.z);
    }

    /// <summary>
    /// Replaces one block and repairs lighting in four steps. It queues the changed cell and the
    /// cells lit from it, clears that light outward, writes the new block, then relights from the
    /// sources found. If the new block emits light or holds sunlight, it also spreads light from
    /// the cell itself. The chunk is created if it is absent; neighbouring cells are reached
    /// through the Safe accessors with local coordinates that may fall outside it.
    /// </summary>
    public static void setBlock(Vector3i pos, Block newBlock)
    {
        Chunk c = WorldMap.getChunkAlwaysMake(pos);
        BlockDefinition bd = newBlock.getDefinition();
        bd.prepareBlock(ref newBlock);

        Vector3i cPos = c.pos;

        Vector3i local = pos - cPos;
        int stackPos = 0;
        lightingStack[stackPos++] = local;

        Block preBlock = c.getBlock(local);
        // An opaque block placed where there was full sunlight cuts the sun column. The cell
        // becomes the column top, and each transparent, fully sunlit cell below it, starting with
        // the cell itself, loses its sunlight. Neighbours in directions 1 to 4 of each darkened
        // cell that have sunlight above 1 are queued for removal too.
        if (bd.transparent == 0)
        {
            // Opaque over opaque changes no sunlight; only the shared removal and relight steps
            // run.
            if (preBlock.getDefinition().transparent == 0)
            {

            }
            else if (preBlock.getSunLight() == 15)
            {
                WorldMap.setHighestBlock(pos);
                int sl = 0;
                while (preBlock.getDefinition().transparent != 0 && preBlock.getSunLight() == 15)
                {
                    preBlock.setSunLight(0);

                    // At sl 0 this writes the darkened old block into the changed cell, so the
                    // removal pass finds it there; newBlock replaces it afterward.
                    c.setBlockSafe(local + new Vector3i(0, -1, 0) * sl, preBlock);
                    for (int i = 1; i < 5; i++)
                    {
                        Block licht = c.getBlockSafe(local + new Vector3i(0, -1, 0) * sl + MageLands.Directions_vectors[i]);
                        if (licht.isNull()) continue;
                        if (licht.getDefinition().transparent == 0) continue;
                        if (licht.getSunLight() > 1)
                        {
                            lightingStack[stackPos] = local + new Vector3i(0, -1, 0) * sl + MageLands.Directions_vectors[i];
                            stackPos++;
                        }
                    }
                    sl++;
                    preBlock = c.getBlockSafe(local + new Vector3i(0, -1, 0) * sl);
                }
            }
        }
        else
        {
            // A transparent block replacing an opaque one reopens the column only when the cell
            // above has full sunlight; the new block then takes sunlight 15 and passes it down.
            if (preBlock.getDefinition().transparent == 0)
            {
                preBlock = c.getBlockSafe(local + new Vector3i(0, 1, 0));
                if (preBlock.getSunLight() == 15)
                {
                    newBlock.setSunLight(15);
                    // The changed cell is lit through newBlock, so the walk starts one below it and
                    // stops at the first opaque cell or at the end of the loaded chunks.
                    int sl = 1;
                    preBlock = c.getBlockSafe(local + new Vector3i(0, -1, 0) * sl);
                    while (!preBlock.isNull() && preBlock.getDefinition().transparent != 0)
                    {
                        preBlock.setSunLight(15);
                        c.setBlockSafe(local + new Vector3i(0, -1, 0) * sl, preBlock);
                        lightingStack[stackPos] = local + new Vector3i(0, -1, 0) * sl;
                        stackPos++;
                        sl++;

                        preBlock = c.getBlockSafe(local + new Vector3i(0, -1, 0) * sl);
                    }
                    // The walk stopped sl cells below, at the cell that becomes the column top.
                    // Example: pos.y 64 with cells 63 and 62 lit gives 61.
                    WorldMap.setHighestBlock(pos.getXZ(), pos.y - sl);
                }
            }

        }
        // Removal runs before newBlock is written, so it starts from the old cell contents; it
        // returns the number of relight sources placed in relightingStack.
        stackPos = traverse_downgradient_remove_lighting(c, stackPos);

        c.setBlockSafe(local, newBlock);

        relight(c, stackPos);

        // Here bd is the new block's definition. A lit newBlock still has to push its own light
        // out, because relight only spread from the sources found during removal.
        if (bd.light > 0 || newBlock.getSunLight() > 0)
        {
            propagate_light(c, local);
        }
    }

    /// <summary>
    /// Breadth-first removal over lightingStack, running from index 0 up to stackPos, which grows
    /// as cells are appended. For each cell, the old light l and sun s are read before clearing.
    /// Transparent cells lose their block light and keep sunlight only when it is 15. Opaque
    /// emitters use their definition's levels as l and s and are not rewritten. An opaque cell that
    /// emits nothing gives l and s of 0, so any lit neighbour of it becomes a relight source.
    /// </summary>
    private static int traverse_downgradient_remove_lighting(Chunk c, int stackPos)
    {
        int relightStackPos = 0;
        int p = 0;
        while (p < stackPos)
        {
            Block b = c.getBlockSafe(lightingStack[p]);
            if (b.isNull())
            {
                p++;
                continue;
            }
            BlockDefinition bd;
            int l = 0, s = 0;
            bd = b.getDefinition();

            if (bd.transparent != 0)
            {
                l = b.getLight();
                s = b.getSunLight();

                if (s == 15)
                {
                    b.setLights(15, 0);
                }
                else
                {
                    b.setLights(0, 0);
                }

                c.setBlockSafe(lightingStack[p], b);
            }
            else
            {
                if ((bd.light > 0) || (bd.sunLight > 0))
                {
                    l = bd.light;
                    s = bd.sunLight;
                }
            }
            // Each neighbour that is transparent or emits light is compared with the old levels. A
            // lower level means it was lit from here, so it is queued for removal; an equal or
            // higher level makes it a relight source. Example: with l 10, a neighbour with light 9
            // is removed, while one with light 10 or 12 is relit from.
            for (int i = 0; i < 6; i++)
            {
                Block newNeighbour = c.getBlockSafe(lightingStack[p] + MageLands.Directions_vectors[i]);
                if (newNeighbour.isNull()) continue;

                bd = newNeighbour.getDefinition();
                if (bd.transparent == 0)
                {
                    if (bd.light <= 0 && bd.sunLight <= 0) continue;
                }
                // hs and hr are set per channel, so a neighbour can be queued for removal by one
                // channel and kept as a source by the other; a neighbour with no light in either
                // channel goes to neither stack.
                bool hs = false, hr = false;
                int noLight = newNeighbour.getLight();
                if (noLight > 0)
                {
                    if (noLight < l)
                    {
                        hs = true;
                    }
                    else
                    {
                        hr = true;
                    }
                }
                noLight = newNeighbour.getSunLight();
                if (noLight > 0)
                {
                    if (noLight < s)
                    {
                        hs = true;
                    }
                    else
                    {
                        hr = true;
                    }
                }
                if (hs)
                {
                    lightingStack[stackPos] = lightingStack[p] + MageLands.Directions_vectors[i];
                    stackPos++;
                }
                if (hr)
                {
                    relightingStack[relightStackPos] = lightingStack[p] + MageLands.Directions_vectors[i];
                    relightStackPos++;
                }
            }
            p++;
        }
        return relightStackPos;
    }

    /// <summary>
    /// Flood fill from relightingStack. A cell's level is its stored light when it is transparent,
    /// its definition's light when it is an opaque emitter, and 0 otherwise. Each transparent
    /// neighbour is raised to the source level minus its own transparent value, so that value is
    /// the loss per step. Example: source 12 into a neighbour with transparent 1 gives 11, and
    /// sunlight 15 spreading sideways gives 14. Levels only ever increase, so the fill ends once no
    /// neighbour can be raised.
    /// </summary>
    private static void relight(Chunk c, int relightStackPos)
    {
        int p = 0;
        while (p < relightStackPos)
        {
            Block b = c.getBlockSafe(relightingStack[p]);
            BlockDefinition bd = b.getDefinition();
            if (b.isNull())
            {
                p++;
                continue;
            }
            int l = 0, s = 0;
            if (b.getDefinition().transparent != 0)
            {
                l = b.getLight();
                s = b.getSunLight();
            }
            else if ((bd.light > 0) || (bd.sunLight > 0))
            {
                l = bd.light;
                s = bd.sunLight;
            }
            for (int i = 0; i < 6; i++)
            {
                Block newNeighbour = c.getBlockSafe(relightingStack[p] + MageLands.Directions_vectors[i]);
                if (newNeighbour.isNull()) continue;
                BlockDefinition newNeighbourDef = newNeighbour.getDefinition();
                if (newNeighbourDef.transparent == 0) continue;

                bool bHasRelit = false;
                if (newNeighbour.getLight() < l - newNeighbourDef.transparent)
                {
                    newNeighbour.setLight(l - newNeighbourDef.transparent);
                    bHasRelit = true;
                }
                if (newNeighbour.getSunLight() < s - newNeighbourDef.transparent)
                {
                    newNeighbour.setSunLight(s - newNeighbourDef.transparent);
                    bHasRelit = true;
                }
                if (bHasRelit)
                {
                    c.setBlockSafe(relightingStack[p] + MageLands.Directions_vectors[i], newNeighbour);
                    // A raised neighbour is queued to spread further only while the source level
                    // is above 2, which keeps faint light from spreading without end.
                    if (l > 2 || s > 2)
                    {
                        relightingStack[relightStackPos] = relightingStack[p] + MageLands.Directions_vectors[i];
                        relightStackPos++;
                    }
                }
            }

            p++;
        }
    }

    /// <summary>
    /// Seeds relight with a single cell, so light spreads outward from pos alone.
    /// </summary>
    private static void propagate_light(Chunk c, Vector3i pos)
    {
        int relightStackPos = 0;
        relightingStack[relightStackPos] = pos;
        relightStackPos++;
        relight(c, relightStackPos);
    }

}
