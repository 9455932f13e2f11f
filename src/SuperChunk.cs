/// <summary>
/// Grid of 16×16×16 chunk slots under one origin, addressed by block offsets from that origin. Each
/// method divides the offset by 16 to pick a slot, and getBlock and setBlock use the offset modulo
/// 16 inside that chunk.
/// </summary>
public class SuperChunk {
    public Vector3i pos;

    public Chunk[] chunks = new Chunk[16 * 16 * 16];

    public SuperChunk(Vector3i pos) {
        this.pos = pos;
    }

    public override string ToString() {
        return string.Empty + pos;
    }

    public void removeChunk(Vector3i v) {
        v /= 16;
        chunks[v.toArrCoords(16)] = null;
    }

    public Chunk getChunk(Vector3i v) {
        v /= 16;
        return chunks[v.toArrCoords(16)];
    }
    public Chunk getChunkAlwaysMake(Vector3i v) {
        v /= 16;
        // For example, offset (35, 0, 17) picks slot (2, 0, 1) and, only if that slot is empty,
        // creates a chunk at pos + (32, 0, 16).
        int index = v.toArrCoords(16);
        if (chunks[index] == null) {
            Chunk c = WorldMap.makeChunk(pos + v * 16);
            chunks[index] = c;
        }
        return chunks[index];
    }
    public Chunk makeChunk(Vector3i v) {
        v /= 16;
        Chunk c = WorldMap.makeChunk(pos + v * 16);
        chunks[v.toArrCoords(16)] = c;
        return c;
    }

    public Block getBlock(Vector3i v) {
        Chunk c = getChunk(v);
        if (c == null) return Block.nullBlock;
        return c.getBlock(v % 16);
    }

    /// <summary>
    /// Unlike getBlock, a missing chunk is created here rather than reported as a null block.
    /// </summary>
    public bool setBlock(Vector3i v, Block block) {
        Chunk c = getChunk(v);
        if (c == null) {
            c = makeChunk(v);
        }
        return c.setBlock(v % 16, block);
    }
}
