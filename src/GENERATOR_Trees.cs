/*
 * Places trees as the world generates column by column. generateChunk2D seeds the shared noise
 * from the column and makes five attempts. Each attempt picks a tree type for the biome, a spot in
 * the 16 by 16 column and a trunk and crown height, then stacks logs with leaf discs and puts a
 * leaf on top. makeLeaves fills empty cells in a flat disc around each upper log, and every placed
 * block raises WorldMap's highest-block record.
 */
using UnityEngine;

public class GENERATOR_Trees : GenerationPass
{
    public override void generateChunk3D(Chunk c)
    {
    }
    /// <summary>
    /// Fills a horizontal disc around pos, skipping the log's own cell and any cell whose noise
    /// draw exceeds emptyCutoff. Radius 2.5 gives ceiledRad 3 and radSQ 6.25, so (2,1) is kept at 5
    /// while (2,2) at 8 and (3,0) at 9 are dropped.
    /// </summary>
    public void makeLeaves(Chunk c, Vector3i pos, float radius, float emptyCutoff, int variation)
    {
        int ceiledRad = (int)Mathf.Ceil(radius);
        float radSQ = radius * radius;
        for (int x = -ceiledRad; x <= ceiledRad; x++)
        {
            for (int z = -ceiledRad; z <= ceiledRad; z++)
            {
                if (x * x + z * z > radSQ) continue;
                if (x == 0 && z == 0) continue; //do nothing for logs
                if (TinyNoiseGen.get() > emptyCutoff) continue;
                Vector3i pd = pos.add(x,0,z);
                Block bl = c.getBlockSafe(pd);
                // Only empty cells get leaves, so logs and blocks already there stay.
                if (bl.isEmpty())
                {
                    Block toSet = new Block(Blocks.BLOCK_LEAVES);
                    BlockDefinition bd = toSet.getDefinition();
                    // Under full sunlight (15) the leaf starts with its sunlight lowered by its
                    // transparent value; otherwise it keeps the lights a new Block has.
                    if (bl.getSunLight() == 15)
                    {
                        toSet.setLights(bl.getSunLight() - bd.transparent, bl.getLight());
                    }
                    toSet.setVariation(variation);
                    c.setBlockSafe(pd, toSet);
                    WorldMap.setHighestBlockIfHigher(c.pos + pd);
                }
            }
        }
    }
    public override void generateChunk2D(Vector2i v)
    {
        BiomeData bd = WorldMap.getBiomeData(v);
        Chunk c= WorldMap.getChunk(new Vector3i(v.x,bd.height, v.y));
        Vector3i cpos = c.pos;
        // Seeding from the column brings back the same trees whenever that column is generated.
        TinyNoiseGen.seed(v);
        for(int i = 0; i < 5; i++)
        {
            int variation = MLModTrees.getBestTree(bd);
            int x = TinyNoiseGen.get(16);
            int z = TinyNoiseGen.get(16);
            Vector2i vpos = cpos.getXZ();
            bd = WorldMap.getBiomeData(vpos.add(x, z));
            // Biome height minus the chunk's base y gives the surface in chunk-local y; logs start
            // one above it.
            int y = bd.height - cpos.y;
            
            // trunk is 0 to 2 and branch 1 to 5, so the log column is 1 to 7 blocks tall.
            int trunk = TinyNoiseGen.get(3);
            int branch = TinyNoiseGen.get(5)+1;
            WorldMap.setHighestBlockIfHigher(cpos.add(x, y + trunk + branch + 1, z));
                for (int yoff = 0; yoff < trunk + branch; yoff++)
                { 
                    Vector3i pd = new Vector3i(x, y + 1 + yoff, z);
                    Block bl = new Block(Blocks.BLOCK_LOG);
                    bl.setVariation(variation);
                    c.setBlockSafe(pd, bl);
                    WorldMap.setHighestBlockIfHigher(c.pos+pd);
                    if (yoff > trunk)
                    {
                        // Discs shrink toward the top: with trunk 2 and branch 3, yoff 3 gives r =
                        // 2 and radius 2.5, and yoff 4 gives r = 1 and radius 1.875.
                        float radius = trunk + branch - yoff;
                        radius = radius - radius * radius/8 +1;
                        // A cutoff of 0.95 leaves about 5 percent of disc cells empty.
                        makeLeaves(c, pd, radius, 0.95f,variation);
                    }
                }
            Vector3i rpd = new Vector3i(x, y + 1 + trunk + branch, z);
            Block rbl = new Block(Blocks.BLOCK_LEAVES);
            rbl.setVariation(variation);
            c.setBlockSafe(rpd, rbl);
            WorldMap.setHighestBlockIfHigher(c.pos + rpd);
        }
    }
}
