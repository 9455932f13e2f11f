/*
 * A block definition that keeps the base behavior and never varies its sides.
 */
using UnityEngine;

public class BlockDefinition_Stone : BlockDefinition
{
    public BlockDefinition_Stone(string name, BlockRenderType brt, bool isSolid)
        : base(name, brt, isSolid, false)
    {
    }
}
