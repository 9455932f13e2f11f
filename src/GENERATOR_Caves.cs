/*
 * A generation pass whose 3D and 2D chunk hooks leave chunks unchanged.
 */
using UnityEngine;

public class GENERATOR_Caves : GenerationPass
{
    public override void generateChunk3D(Chunk c)
    {
    }

    public override void generateChunk2D(Vector2i v)
    {
    }
}
