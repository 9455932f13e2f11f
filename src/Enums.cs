/*
 * Shared enums for generation steps, block face directions, block render styles and chunk job
 * states, plus a container slot holding a block, its extended data and a count.
 */
using UnityEngine;

public enum StepName
{
    Terrain, Ores, Structures, Trees, Foliage, Custom1, Custom2, Custom3, Custom4, Lighting
}
public enum Direction
{
    Top, Front, Right, Back, Left, Bottom
}
public enum BlockRenderType
{
    None, Block, Cylinder, Foliage, Leaves
}
public enum ChunkActivity
{
    render = 0, renderDone, store, storeDone, none, //Makesure renderDone < store
}
public struct ContainerSlot
{
    public int count;
    public Block item;
    public ExtBlock exItem;
}
