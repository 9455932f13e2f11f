/*
 * Checks that a block set at negative coordinates reads back there and not at the mirrored
 * position, and that converting Vector3 to Vector3i floors toward negative infinity: -0.2 becomes
 * -1 and -16.5 becomes -17.
 */
using UnityEngine;
using Xunit;

public class VectorTests
{
    [Fact]
    public void BlockAtNegativePositionReadsBackThereAndNotAtItsMirror()
    {
        Game.start();
        Vector3i at = new Vector3i(-1, 70, -17);
        WorldMap.setBlock(at, new Block(Blocks.BLOCK_GLASS));

        Assert.Equal(Blocks.BLOCK_GLASS, WorldMap.getBlock(at).id);
        Assert.NotEqual(Blocks.BLOCK_GLASS, WorldMap.getBlock(new Vector3i(1, 70, 17)).id);
        Assert.Equal(new Vector3i(-1, 70, -17), new Vector3i(new Vector3(-0.2f, 70.5f, -16.5f)));
    }
}
