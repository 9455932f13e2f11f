/*
 * Registers the core content of the mod named "Base": the placeholder and air blocks, the terrain
 * and lighting generator passes, and the textured blocks grass, dirt, stone, snow, glowstone and
 * glass. `initialize` first asks `MageLands.addTexture` for atlas indexes. It then builds each
 * `BlockDefinition` with chained setters and hands it to `Blocks.registerBlock`, which finalizes
 * it and stores it under its id. Ids come from `BlockDefinition.id_counter` at construction time,
 * so the order of the `new BlockDefinition` calls fixes every id. The version fields feed
 * `getString`, which `MageLands.loadTextures` uses as part of the atlas cache file name.
 */
using UnityEngine;

public class BaseMod : MagelandsMod {
	public BaseMod () {
		name = "Base";
		version_A = 0;
		version_B = 1;
		version_C = 9;
	}

	/// <summary>
	/// NULLBLOCK and air match the constants `Blocks.BLOCK_NULL` (0) and `Blocks.BLOCK_AIR` (1)
	/// only if they are the first two definitions constructed anywhere. Inserting a new block above
	/// them shifts every id after it.
	/// </summary>
	public override bool initialize() {

		//Basic block
		//ids: 0
		Blocks.registerBlock(new BlockDefinition("NULLBLOCK",BlockRenderType.Block,true,false)
				.addTexture(1)
				.setRenderGroup(0xFFFF)
				.addTransparency()
				.setRenderBothSides()
			);
		
		//Air Block
		//ids: 1
		Blocks.registerBlock(new BlockDefinition("air",BlockRenderType.None,false,false)
			.addTransparency()
			.addTexture(0)
		);

		//Set up generator stuffs
		ChunkGenerator.registerPass2D(StepName.Terrain, new GENERATOR_BasicTerrain());
		ChunkGenerator.registerPass3D(StepName.Terrain, new GENERATOR_BasicTerrain());
		ChunkGenerator.registerPass3D(StepName.Lighting, new GENERATOR_Lighting());

		//ids: 2
		int GRASSTOP_INDEX = MageLands.addTexture("grass_top");
		int GRASSSIDEOVERLAY_INDEX = MageLands.addTexture("grass_side_overlay");
		// `addTexture` returns the existing index for a name it has already seen, so `DIRT_INDEX`
		// can be shared by grass, dirt and snow without growing the atlas.
		int DIRT_INDEX = MageLands.addTexture("dirt");
		// Grass is built with `varySides` true, so its arrays hold 6 entries per variation. That
		// is why the six-element `addTexture` and `addOverlay` overloads are accepted here, where
		// a one-variation definition would log an error and return null.
		Blocks.BLOCK_GRASS = Blocks.registerBlock(new BlockDefinition_Grass("block/grass",BlockRenderType.Block,true,true)
			.addTexture(new int[] {DIRT_INDEX,DIRT_INDEX,DIRT_INDEX,DIRT_INDEX,DIRT_INDEX,DIRT_INDEX}) //Don't want grass overlay on the bottom, so save a variation
			.addOverlay(new int[] {GRASSTOP_INDEX,GRASSSIDEOVERLAY_INDEX,GRASSSIDEOVERLAY_INDEX,GRASSSIDEOVERLAY_INDEX,GRASSSIDEOVERLAY_INDEX,0})
		);

		//ids: 3
		Blocks.BLOCK_DIRT = Blocks.registerBlock(new BlockDefinition("block/dirt",BlockRenderType.Block,true,false)
			.addTexture(DIRT_INDEX)
		);

		//ids: 4
		int STONE_INDEX = MageLands.addTexture("stone");
		int COALOVERLAY_INDEX = MageLands.addTexture("coal_overlay");
		int IRONOVERLAY_INDEX = MageLands.addTexture("iron_overlay");
		int GOLDOVERLAY_INDEX = MageLands.addTexture("gold_overlay");
		int LAPIZOVERLAY_INDEX = MageLands.addTexture("lapis_overlay");
		int EMERALDOVERLAY_INDEX = MageLands.addTexture("emerald_overlay");
		int REDSTONEOVERLAY_INDEX = MageLands.addTexture("redstone_overlay");
		int DIAMONDOVERLAY_INDEX = MageLands.addTexture("diamond_overlay");

		// Stone is a one-variation definition, so `variation_counter` starts at 1 and each
		// `addVariation` fills one slot. Coal becomes variation 1, iron 2, and so on up to diamond
		// at 7. The -1 texture and cutoff copy variation 0, giving stone texture and cutoff 2. For
		// example, a block with variation 3 reads index 1*3+0 = 3 in `getTextureIndexes`, which is
		// stone with the gold overlay.
		Blocks.BLOCK_STONE = Blocks.registerBlock(new BlockDefinition("block/stone",BlockRenderType.Block,true,false)
			.addTexture(STONE_INDEX)
			.addVariation(-1,COALOVERLAY_INDEX, -1)
			.addVariation(-1,IRONOVERLAY_INDEX, -1)
			.addVariation(-1,GOLDOVERLAY_INDEX, -1)
			.addVariation(-1,LAPIZOVERLAY_INDEX, -1)
			.addVariation(-1,EMERALDOVERLAY_INDEX, -1)
			.addVariation(-1,REDSTONEOVERLAY_INDEX, -1)
			.addVariation(-1,DIAMONDOVERLAY_INDEX, -1)
		);

		//ids: 5
		int SNOWSIDE_INDEX = MageLands.addTexture("grass_side_snowed");
		int SNOWY_INDEX = MageLands.addTexture("snow");
		// No variations are added to snow, so `finalize` copies its base six entries into all 32
		// variation groups.
		Blocks.BLOCK_SNOWGRASS = Blocks.registerBlock(new BlockDefinition("block/snow",BlockRenderType.Block,true,true)
			.addTexture(new int[] {SNOWY_INDEX,DIRT_INDEX,DIRT_INDEX,DIRT_INDEX,DIRT_INDEX,DIRT_INDEX}) //Don't want snow overlay on the bottom, so save a variation
			.addOverlay(new int[] {SNOWY_INDEX,SNOWSIDE_INDEX,SNOWSIDE_INDEX,SNOWSIDE_INDEX,SNOWSIDE_INDEX,0})
		);

		//ids: 6
		int LAMPLIT_INDEX = MageLands.addTexture("glowstone");
		int LAMPUNLIT_INDEX = MageLands.addTexture("glowstone2");
		// A nonzero `light` makes `prepareBlock` call `setLights` on each placed glowstone block.
		// The animation is 2 frames at 1 frame per second, blended.
		Blocks.BLOCK_GLOWSTONE = Blocks.registerBlock(new BlockDefinition("block/glowstone",BlockRenderType.Block,true,false)
			.addTexture(LAMPLIT_INDEX)
			.addLight(0xF)
			.addAnimation(2,1,true)
		);



		//ids: 7

		int GLASS_INDEX = MageLands.addTexture("glass");
		Blocks.BLOCK_GLASS = Blocks.registerBlock(new BlockDefinition("block/glass",BlockRenderType.Block,true,false)
			.addTexture(GLASS_INDEX)
			.addTransparency(2)
			.setRenderGroup(1)
			.setRenderBothSides()
		);

		// `MageLands.initMods` ignores this return value, as it does for `start`, `stop` and
		// `deinitialize`, which here do nothing and return false.
		return true;
	}

	public override bool start() {
		return false;
	}

	public override bool stop() {
		return false;
	}

	public override bool deinitialize() {
		return false;
	}
}
