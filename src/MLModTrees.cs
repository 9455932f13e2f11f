/*
 * Adds trees as a mod. initialize registers the tree generation pass and loads the oak textures
 * plus a log and leaf texture for each named variation. It then registers the resulting leaf and
 * log blocks so their IDs land in Blocks. getBestTree picks a variation index for a biome from the
 * weights table with some noise, and GENERATOR_Trees stores that index on each log and leaf it
 * places.
 */
using UnityEngine;


public class MLModTrees : MagelandsMod
{
    public MLModTrees()
    {
        name = "Trees";
        version_A = 0;
        version_B = 0;
        version_C = 1;
    }
    /// <summary>
    /// Parallel to weights: entry i here and weights[i] describe the same tree type, and both
    /// arrays hold 20 entries.
    /// </summary>
    static public string[] variations = new string[] { "acacia", "alder", "apple", "aspen", "baobab", "dark", "dead", "ethereal", "eucalyptus", "fir", "hellbark", "jacaranda", "magic", "mahogany", "maple", "persimmon", "pine", "pinkcherry", "spruce", "whitecherry" };
    static public BiomeData[] weights = new BiomeData[] { 
        new BiomeData(0,1,1,0,0),
        new BiomeData(0,0.3f,0.4f,0,0),
        new BiomeData(0,0.6f,0.7f,0,0),
        new BiomeData(0,0,0.3f,0,0),
        new BiomeData(0,1,0.8f,0,0),
        new BiomeData(0,0,0,0.5f,1),
        new BiomeData(0,0,0,0.3f,1),
        new BiomeData(0,0,0,1,0),
        new BiomeData(0,1,0.8f,0,0),
        new BiomeData(0,0.6f,0.7f,0,0),
        new BiomeData(0,0,0,1,1),
        new BiomeData(0,1,0.8f,0,0),
        new BiomeData(0,0,0,1,0),
        new BiomeData(0,0.6f,0.7f,0,0),
        new BiomeData(0,0.3f,0.4f,0,0),
        new BiomeData(0,0.6f,0.7f,0,0),
        new BiomeData(0,0.1f,0.1f,0,0),
        new BiomeData(0,0.6f,0.7f,0,0),
        new BiomeData(0,0.1f,0.1f,0,0),
        new BiomeData(0,0.6f,0.7f,0,0)
    };

    /// <summary>
    /// Scores each type as 100 minus the distances in temperature, humidity, magic and evil, each
    /// scaled by a random factor in [0.6, 1), and returns the highest. Ties keep the earlier index,
    /// and if no score exceeds 0 it returns 0. Each call draws 80 numbers from the shared
    /// TinyNoiseGen state, which shifts every later draw.
    /// </summary>
    static public int getBestTree(BiomeData bd)
    {
        int res = 0;
        float val = 0;
        for(int i = 0; i < weights.Length; i++)
        {
            float score = 100;
            score -= Mathf.Abs(bd.temperature - weights[i].temperature)*TinyNoiseGen.get(0.6f,1);
            score -= Mathf.Abs(bd.humidity - weights[i].humidity) * TinyNoiseGen.get(0.6f, 1);
            score -= Mathf.Abs(bd.magic - weights[i].magic) * TinyNoiseGen.get(0.6f, 1);
            score -= Mathf.Abs(bd.evil - weights[i].evil) * TinyNoiseGen.get(0.6f, 1);
            if(score > val)
            {
                res = i;
                val = score;
            }
        }
        return res;
    }

    public override bool initialize()
    {
        ChunkGenerator.registerPass2D(StepName.Trees, new GENERATOR_Trees());

        int wood = MageLands.addTexture("Trees/Trunks/log_oak");
        int woodTop = MageLands.addTexture("Trees/Trunks/log_oak_top");
        // The six texture entries put the top texture first and last and the side texture in the
        // four middle slots.
        BlockDefinition logDefinition = new BlockDefinition("block/log",BlockRenderType.Block,true,true).addTexture(new int[] { woodTop, wood, wood, wood, wood, woodTop });

        BlockDefinition_Leaves leavesDefinition = (BlockDefinition_Leaves)(new BlockDefinition_Leaves("block/leaves",BlockRenderType.Block,true,false).addTexture(MageLands.addTexture("Trees/Leaves/leaves_big_oak_fancy")).addCutoff(MageLands.addTexture("Trees/leafmask_32_default")).setRenderGroup(2).addTransparency(2));


        // Each variation adds one leaf texture and one six-entry log texture set, in the order of
        // the variations array.
        for(int i = 0; i < variations.Length; i++)
        {
            leavesDefinition.addVariation(MageLands.addTexture("Trees/Leaves/leaves_"+variations[i]+"_fancy"), -1, -1);
            wood = MageLands.addTexture("Trees/Trunks/log_" + variations[i]);
            woodTop = MageLands.addTexture("Trees/Trunks/log_" + variations[i]+"_top");
            logDefinition.addVariation(new int[] { woodTop, wood, wood, wood, wood, woodTop }, new int[] { }, new int[] { });
        }

        // The block IDs are stored only after every variation has been added to both definitions.
        Blocks.BLOCK_LEAVES = Blocks.registerBlock(leavesDefinition);
        Blocks.BLOCK_LOG = Blocks.registerBlock(logDefinition);
        return true;
    }
}
