/*
 * Fills terrain from per-column biome heights. generateChunk2D finds the lowest and highest height
 * over a 16×16 column area, creates the chunks stacked across that range and runs generateChunk3D
 * on each. generateChunk3D fills stone below each column's height, then a dirt layer of
 * noise-varied depth topped with grass or glowstone, and air above.
 */
using UnityEngine;
public class GENERATOR_BasicTerrain : GenerationPass {
    public GENERATOR_BasicTerrain() {
    }

    public override void generateChunk2D(Vector2i v) {
        //set Height
        int minH = 0x10000000;
        // Both bounds start beyond any real height, so the first column replaces each of them.
        int maxH = -0x10000000;

        for (int i = 0; i < 16; ++i) {
            for (int j = 0; j < 16; ++j) {
                BiomeData heightData = WorldMap.getBiomeData(v.add(j, i));
                if (minH > heightData.height) {
                    minH = heightData.height;
                }
                if (maxH < heightData.height) {
                    maxH = heightData.height;
                }
            }
        }

        Chunk c = WorldMap.getChunkAlwaysMake(new Vector3i(v.x, minH, v.y));
        // Steps upward 16 at a time from the lowest height and stops once a chunk's y exceeds the
        // highest, so every chunk the height range passes through is generated.
        while (c.pos.y <= maxH) {
            generateChunk3D(c);
            minH += 16;
            c = WorldMap.getChunkAlwaysMake(new Vector3i(v.x, minH, v.y));
        }


    }


    public override void generateChunk3D(Chunk c) {

        Vector3i pos = c.pos;

        for (int z = 0; z < 16; ++z) {
            for (int x = 0; x < 16; ++x) {
                Vector2i xz = pos.getXZ().add(x, z);
                int nh = WorldMap.getHighestBlock(xz);
                // A chunk is filled with air outright only when its bottom is above this column's
                // highest block; a chunk that straddles that block goes to the per-cell branch.
                if (pos.y > nh) {
                    Block b = new Block(Blocks.BLOCK_AIR, 15, 0);
                    for (int y = 15; y >= 0; --y) {
                        Block curblock = c.getBlock(x, y, z);
                        if (curblock.isEmpty()) {
                            c.setBlock(x, y, z, b);
                        }
                    }
                } else {
                    BiomeData columnHeight = WorldMap.getBiomeData(xz);
                    for (int y = 15; y >= 0; --y) {
                        Block curblock = c.getBlock(x, y, z);
                        // Cells that already hold a non-null block are left as they are, so only
                        // unset cells are filled.
                        if (!curblock.isNull()) continue;
                        ushort id = Blocks.BLOCK_NULL;
                        double dblock = 0;
                        Block b = new Block(0, 0, 0);
                        if (y + pos.y <= columnHeight.height) {
                            id = Blocks.BLOCK_STONE;
                            //Create stone
                            dblock = ChunkGenerator.noise.Evaluate((x + pos.x) / 8.23, (z + pos.z) / 7.52);
                            // The dirt layer's depth follows the noise. With height 64 and dblock
                            // 0.5 the bound is 64 − 2 − 4 = 58, so cells 58..63 become dirt, 64
                            // becomes grass, and 57 and below stay stone.
                            if (y + pos.y >= columnHeight.height - 4 * dblock - 4) {
                                //Create dirt and grass
                                if (y + pos.y == columnHeight.height) {
                                    id = Blocks.BLOCK_GRASS;

                                    dblock = ChunkGenerator.noise.Evaluate0_1((x + pos.x) / 2.23, (z + pos.z) / 3.52);
                                    if (dblock > 0.85) {
                                        id = Blocks.BLOCK_GLOWSTONE;
                                    }


                                } else {
                                    id = Blocks.BLOCK_DIRT;
                                }
                            } else {
                                b.setVariation(TinyNoiseGen.get(8));
                            }
                        }
                        // Cells above the height, and with no other id, become air.
                        if (id == Blocks.BLOCK_NULL) {
                            id = Blocks.BLOCK_AIR;
                        }
                        b.id = id;
                        // The block's definition can adjust the block before it is stored.
                        b.getDefinition().prepareBlock(ref b);
                        c.setBlock(x, y, z, b);
                    }
                }
            }
        }
    }
}
