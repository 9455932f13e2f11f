/*
 * Colors this block from the biome at its position by returning the biome's grass color instead of
 * a fixed color.
 */
using UnityEngine;

public class BlockDefinition_Grass : BlockDefinition
{
    public BlockDefinition_Grass(string name, BlockRenderType brt, bool isSolid, bool VarySides = false)
        : base(name, brt,isSolid,VarySides)
    {
    }

    public override Color getColor(BiomeData bd)
    {
        return bd.getGrassColor();
    }

}
