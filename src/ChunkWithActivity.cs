/// <summary>
/// Pairs a Chunk with a ChunkActivity so both travel as one value.
/// </summary>
public struct ChunkWithActivity {
    public Chunk c;
    public ChunkActivity ca;

    public ChunkWithActivity(Chunk _c, ChunkActivity _ca) {
        c = _c;
        ca = _ca;
    }
}
