using UnityEngine;

//Block definitions are stored here
public class Blocks {
	//
	//	block.id Quick Reference
	//

	public const ushort BLOCK_NULL		= 0; 	//Yeah, its the INVALID_BLOCK, but null too. Saves us branching logic.
	public const ushort BLOCK_AIR  		= 1;	//Invalid blocks are represented as pure air, or BLOCK_AIR
	public static ushort BLOCK_GRASS;
	public static ushort BLOCK_SNOWGRASS;
	public static ushort BLOCK_DIRT;
	public static ushort BLOCK_GLOWSTONE;
	public static ushort BLOCK_STONE;
	public static ushort BLOCK_GLASS;
	public static ushort BLOCK_LOG;
	public static ushort BLOCK_LEAVES;

	public Blocks() {}

	//
	// registerBlock(BlockDefinition def)
	// 		For adding a block, pretty much. The definition is finalized and stored under its id.
	//		returns the block id as a ushort.
	//
	public static ushort registerBlock (BlockDefinition def) {
		// finalize must run before the block is used, or unset variations keep texture 0.
		def.finalize();
		// The array is indexed by def.id, which comes from the constructor counter, so a
		// definition that is built but never registered leaves a gap.
		definitions[def.id] = def;
		return (ushort)def.id;
	}

	/// <summary>
	/// 65536 entries cover every ushort id.
	/// </summary>
	public static BlockDefinition[] definitions = new BlockDefinition[MageLands.ITEM_ID_COUNT];
}
