/// <summary>
/// Computes block light and sunlight for one chunk by flood fill. Columns whose top lies below the
/// chunk's top are first filled with air carrying lights (15, 0). Cells that can spread light are
/// then queued: sunlit empty cells next to darker or transparent cells, and blocks whose definition
/// emits light. Next, light is pulled in across each face whose neighbour is generated. Finally the
/// queue is drained, and each step raises a transparent neighbour to the source's level minus that
/// neighbour's transparency, possibly writing into adjacent chunks. generateChunk2D does nothing.
/// </summary>
public class GENERATOR_Lighting : GenerationPass {
    public GENERATOR_Lighting() {

    }

    public override void generateChunk2D(Vector2i v) {

    }

    /// <summary>
    /// Static buffer shared by every call. It holds chunk-local positions that may fall outside
    /// 0..15 once light crosses into neighbours. It is read from index 0 while new entries are
    /// appended at lightingTop, so it behaves as a queue.
    /// </summary>
    private static Vector3i[] lightingStack = new Vector3i[1024 * 32];
    public override void generateChunk3D(Chunk c) {
        Vector3i pos = c.pos;
        int lightingTop = 0;
        for (int z = 0; z < 16; ++z) {
            for (int x = 0; x < 16; ++x) {
                // Column top relative to this chunk's bottom; a value below 16 means the column's
                // top lies under this chunk's top row.
                int nh = WorldMap.getHighestBlock(pos.getXZ().add(x, z)) - pos.y;
                if (nh < 16) {
                    if (nh < 0) nh = -1;
                    Block b = new Block(Blocks.BLOCK_AIR);
                    b.setLights(15, 0);
                    // y > nh leaves the cell at nh untouched; a chunk wholly above the column's top
                    // is lit down to its bottom row.
                    for (int y = 15; y > nh; --y) {
                        c.setBlock(x, y, z, b);
                    }
                }
            }
        }

        for (int z = 0; z < 16; ++z) {
            for (int x = 0; x < 16; ++x) {
                for (int y = 15; y >= 0; --y) {
                    Block block = c.getBlock(x, y, z);
                    if (block.isEmpty() && block.getSunLight() == 15) {
                        // One qualifying side is enough, and the break keeps the cell from being
                        // queued once per side.
                        for (int i = 0; i < 6; ++i) {
                            // getBlockSafe lets border cells look into linked neighbours and
                            // returns Block.nullBlock where none is linked.
                            Block block_sub_i = c.getBlockSafe(x + MageLands.Directions_vectors[i].x, y + MageLands.Directions_vectors[i].y, z + MageLands.Directions_vectors[i].z);
                            if (block_sub_i.isEmpty() && block_sub_i.getSunLight() < 15) {
                                lightingStack[lightingTop] = new Vector3i(x, y, z);
                                ++lightingTop;
                                break;
                            } else {
                                BlockDefinition blockdef = block_sub_i.getDefinition();
                                if (blockdef.transparent > 0) {
                                    lightingStack[lightingTop] = new Vector3i(x, y, z);
                                    ++lightingTop;
                                    break;
                                }
                            }
                        }
                    }
                    // Light emitters are queued whether or not they passed the sunlight test, so a
                    // cell can be queued twice.
                    BlockDefinition gbd = block.getDefinition();
                    if (gbd.light > 1 || gbd.sunLight > 1) {
                        lightingStack[lightingTop] = new Vector3i(x, y, z);
                        ++lightingTop;
                    }
                }
            }
        }

        // Index 0 is the +y neighbour: its bottom row (y 0) feeds this chunk's top row (y 15). The
        // blocks that follow repeat this for -y, +x, -x, +z and -z.
        if (c.neighboursAreGenerated[0]) {
            for (int z = 0; z < 16; ++z) {
                for (int x = 0; x < 16; ++x) {
                    Block b15 = c.getBlock(x, 15, z);
                    BlockDefinition b15d = b15.getDefinition();
                    // Opaque cells take no light and are skipped.
                    if (b15d.transparent == 0) continue;
                    Block b0 = c.neighbours[0].getBlock(x, 0, z);
                    int b0Light = b0.getLight();
                    int b0SunLight = b0.getSunLight();
                    bool updated = false;
                    // Light drops by the receiving cell's transparency as it crosses. For example,
                    // a neighbour sunlight of 15 entering a cell with transparency 1 gives 14, and
                    // the value is written only if it is a rise.
                    if (b15.getLight() < b0Light - b15d.transparent) {
                        b15.setLight(b0Light - b15d.transparent);
                        updated = true;
                    }
                    if (b15.getSunLight() < b0SunLight - b15d.transparent) {
                        b15.setSunLight(b0SunLight - b15d.transparent);
                        updated = true;
                    }
                    if (updated) {
                        c.setBlock(x, 15, z, b15);
                        // The border cell is queued only if the source's value is above 1, since a
                        // source at 1 or below cannot raise a transparent cell any further.
                        if (b0Light > 1 || b0SunLight > 1) {
                            lightingStack[lightingTop] = new Vector3i(x, 15, z);
                            ++lightingTop;
                        }
                    }
                }
            }
        }
        if (c.neighboursAreGenerated[5]) {
            for (int z = 0; z < 16; ++z) {
                for (int x = 0; x < 16; ++x) {
                    Block b0 = c.getBlock(x, 0, z);
                    BlockDefinition b0d = b0.getDefinition();
                    if (b0d.transparent == 0) continue;
                    Block b15 = c.neighbours[5].getBlock(x, 15, z);
                    int b15Light = b15.getLight();
                    int b15SunLight = b15.getSunLight();
                    bool updated = false;
                    if (b0.getLight() < b15Light - b0d.transparent) {
                        b0.setLight(b15Light - b0d.transparent);
                        updated = true;
                    }
                    if (b0.getSunLight() < b15SunLight - b0d.transparent) {
                        b0.setSunLight(b15SunLight - b0d.transparent);
                        updated = true;
                    }
                    if (updated) {
                        c.setBlock(x, 0, z, b0);
                        if (b15Light > 1 || b15SunLight > 1) {
                            lightingStack[lightingTop] = new Vector3i(x, 0, z);
                            ++lightingTop;
                        }
                    }
                }
            }
        }

        if (c.neighboursAreGenerated[2]) {
            for (int z = 0; z < 16; ++z) {
                for (int y = 0; y < 16; ++y) {
                    Block b15 = c.getBlock(15, y, z);
                    BlockDefinition b15d = b15.getDefinition();
                    if (b15d.transparent == 0) continue;
                    Block b0 = c.neighbours[2].getBlock(0, y, z);
                    int b0Light = b0.getLight();
                    int b0SunLight = b0.getSunLight();
                    bool updated = false;
                    if (b15.getLight() < b0Light - b15d.transparent) {
                        b15.setLight(b0Light - b15d.transparent);
                        updated = true;
                    }
                    if (b15.getSunLight() < b0SunLight - b15d.transparent) {
                        b15.setSunLight(b0SunLight - b15d.transparent);
                        updated = true;
                    }
                    if (updated) {
                        c.setBlock(15, y, z, b15);
                        if (b0Light > 1 || b0SunLight > 1) {
                            lightingStack[lightingTop] = new Vector3i(15, y, z);
                            ++lightingTop;
                        }
                    }
                }
            }
        }
        if (c.neighboursAreGenerated[4]) {
            for (int z = 0; z < 16; ++z) {
                for (int y = 0; y < 16; ++y) {
                    Block b0 = c.getBlock(0, y, z);
                    BlockDefinition b0d = b0.getDefinition();
                    if (b0d.transparent == 0) continue;
                    Block b15 = c.neighbours[4].getBlock(15, y, z);
                    int b15Light = b15.getLight();
                    int b15SunLight = b15.getSunLight();
                    bool updated = false;
                    if (b0.getLight() < b15Light - b0d.transparent) {
                        b0.setLight(b15Light - b0d.transparent);
                        updated = true;
                    }
                    if (b0.getSunLight() < b15SunLight - b0d.transparent) {
                        b0.setSunLight(b15SunLight - b0d.transparent);
                        updated = true;
                    }
                    if (updated) {
                        c.setBlock(0, y, z, b0);
                        if (b15Light > 1 || b15SunLight > 1) {
                            lightingStack[lightingTop] = new Vector3i(0, y, z);
                            ++lightingTop;
                        }
                    }
                }
            }
        }
        if (c.neighboursAreGenerated[1]) {
            for (int y = 0; y < 16; ++y) {
                for (int x = 0; x < 16; ++x) {
                    Block b15 = c.getBlock(x, y, 15);
                    BlockDefinition b15d = b15.getDefinition();
                    if (b15d.transparent == 0) continue;
                    Block b0 = c.neighbours[1].getBlock(x, y, 0);
                    int b0Light = b0.getLight();
                    int b0SunLight = b0.getSunLight();
                    bool updated = false;
                    if (b15.getLight() < b0Light - b15d.transparent) {
                        b15.setLight(b0Light - b15d.transparent);
                        updated = true;
                    }
                    if (b15.getSunLight() < b0SunLight - b15d.transparent) {
                        b15.setSunLight(b0SunLight - b15d.transparent);
                        updated = true;
                    }
                    if (updated) {
                        c.setBlock(x, y, 15, b15);
                        if (b0Light > 1 || b0SunLight > 1) {
                            lightingStack[lightingTop] = new Vector3i(x, y, 15);
                            ++lightingTop;
                        }
                    }
                }
            }
        }
        if (c.neighboursAreGenerated[3]) {
            for (int y = 0; y < 16; ++y) {
                for (int x = 0; x < 16; ++x) {
                    Block b0 = c.getBlock(x, y, 0);
                    BlockDefinition b0d = b0.getDefinition();
                    if (b0d.transparent == 0) continue;
                    Block b15 = c.neighbours[3].getBlock(x, y, 15);
                    int b15Light = b15.getLight();
                    int b15SunLight = b15.getSunLight();
                    bool updated = false;
                    if (b0.getLight() < b15Light - b0d.transparent) {
                        b0.setLight(b15Light - b0d.transparent);
                        updated = true;
                    }
                    if (b0.getSunLight() < b15SunLight - b0d.transparent) {
                        b0.setSunLight(b15SunLight - b0d.transparent);
                        updated = true;
                    }
                    if (updated) {
                        c.setBlock(x, y, 0, b0);
                        if (b15Light > 1 || b15SunLight > 1) {
                            lightingStack[lightingTop] = new Vector3i(x, y, 0);
                            ++lightingTop;
                        }
                    }
                }
            }
        }
        // lightingTop grows while this loop runs, so the loop continues until no write raises any
        // light. A cell is written, and queued again, only when its level goes up.
        for (int i = 0; i < lightingTop; ++i) {
            Block originLight = c.getBlockSafe(lightingStack[i]);
            int light = originLight.getLight();
            int sunLight = originLight.getSunLight();
            for (int j = 0; j < 6; ++j) {
                // The source position plus a direction vector; it is resolved through neighbour
                // links when it leaves 0..15.
                Block block = c.getBlockSafe(lightingStack[i] + MageLands.Directions_vectors[j]);
                // Null blocks, whether from a missing neighbour chunk or an unset cell, receive no
                // light.
                if (block.isNull()) continue;
                BlockDefinition blockDef = block.getDefinition();
                if (blockDef.transparent == 0) continue;

                bool updated = false;
                // For example, a source sunlight of 15 and a neighbour with transparency 1 holding
                // 10 raise that neighbour to 14.
                if (block.getLight() < light - blockDef.transparent) {
                    block.setLight(light - blockDef.transparent);
                    updated = true;
                }
                if (block.getSunLight() < sunLight - blockDef.transparent) {
                    block.setSunLight(sunLight - blockDef.transparent);
                    updated = true;
                }
                if (updated) {
                    // Written through setBlockSafe, so a raised cell in an adjacent chunk is
                    // stored in that chunk and the chunks sharing the face are dirtied.
                    Chunk set = c.setBlockSafe(lightingStack[i] + MageLands.Directions_vectors[j], block);
                    if (set != null) {
                        if (light > 1 || sunLight > 1) {
                            lightingStack[lightingTop] = lightingStack[i] + MageLands.Directions_vectors[j];
                            ++lightingTop;
                        }
                    }
                }
            }
        }
    }
}
