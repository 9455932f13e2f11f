/*
 * Checks containers and block tags against the one game that Game.start builds for the whole
 * process. Containers fill slots up to a block's stack size, give items back by slot, and refuse a
 * whole request they cannot meet. Tags are bit masks that can be added, tested and replaced. Each
 * test sets the stack size it relies on, because earlier tests may have changed the shared
 * definitions.
 */
using Xunit;

public class ContainerTests
{
    /// <summary>
    /// Builds a slot that holds count items of block id, for insert and canAccept.
    /// </summary>
    static ContainerSlot stack(ushort id, int count)
    {
        ContainerSlot slot = default(ContainerSlot);
        slot.item = new Block(id);
        slot.count = count;
        return slot;
    }

    [Fact]
    public void StackGoesInUpToTheStackSizeAndIsTakenBackOut()
    {
        Game.start();
        // With 64 as the stack size, 100 dirt splits into slots of 64 and 36.
        Blocks.definitions[Blocks.BLOCK_DIRT].setStackSize(64);
        new ContainerType("chest", new string[] { "block" }, null);
        // The chest is built from the type name "chest", so the ContainerType must be created
        // first.
        Container chest = new Container(3, "chest");

        Assert.True(chest.insert(stack(Blocks.BLOCK_DIRT, 100)));
        Assert.Equal(64, chest.contents[0].count);
        Assert.Equal(36, chest.contents[1].count);
        Assert.Equal(Blocks.BLOCK_DIRT, chest.contents[1].item.id);

        // take(0, 14) leaves 64 - 14 = 50 in slot 0; take(1) with no count empties slot 1 and
        // resets its item to BLOCK_NULL.
        Assert.True(chest.take(0, 14));
        Assert.Equal(50, chest.contents[0].count);
        Assert.True(chest.take(1));
        Assert.Equal(0, chest.contents[1].count);
        Assert.Equal(Blocks.BLOCK_NULL, chest.contents[1].item.id);
    }

    [Fact]
    public void RefusalsLeaveTheContainerAsItWas()
    {
        Game.start();
        Blocks.definitions[Blocks.BLOCK_DIRT].setStackSize(64);
        Container box = new Container(1, new ContainerType("box", new string[0], null));
        Assert.True(box.insert(stack(Blocks.BLOCK_DIRT, 10)));

        // One slot holding 10 has room for 54 more, so 100 is refused as a whole and the 10 stay.
        Assert.False(box.insert(stack(Blocks.BLOCK_DIRT, 100)));
        Assert.Equal(10, box.contents[0].count);
        Assert.False(box.take(0, 11));
        Assert.Equal(10, box.contents[0].count);
        // Asking 6 of a 5-item stack gives -1; 100 of 100 gives 54, the 64 stack size minus the 10
        // held.
        Assert.Equal(-1, box.canAccept(stack(Blocks.BLOCK_DIRT, 5), 6));
        Assert.Equal(54, box.canAccept(stack(Blocks.BLOCK_DIRT, 100), 100));
    }

    [Fact]
    public void AddedTagsAddBitsThatHasTagFinds()
    {
        Game.start();
        BlockDefinition glass = Blocks.definitions[Blocks.BLOCK_GLASS];

        // addTag ORs bits into the tag, and hasTag is true when any bit of the mask is set, so
        // TAGMASK_3|TAGMASK_5 matches through bit 3.
        glass.addTag("mineable", BlockDefinition.TAGMASK_1).addTag("mineable", BlockDefinition.TAGMASK_3);
        Assert.True(glass.hasTag("mineable", BlockDefinition.TAGMASK_1));
        Assert.True(glass.hasTag("mineable", BlockDefinition.TAGMASK_3 | BlockDefinition.TAGMASK_5));
        Assert.False(glass.hasTag("mineable", BlockDefinition.TAGMASK_2));
        Assert.False(glass.hasTag("burnable", BlockDefinition.TAGMASK_ALL));
        // setTag replaces the bits, so the earlier TAGMASK_1 is gone.
        glass.setTag("mineable", BlockDefinition.TAGMASK_2);
        Assert.False(glass.hasTag("mineable", BlockDefinition.TAGMASK_1));
    }
}
