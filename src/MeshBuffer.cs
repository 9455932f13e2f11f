/*
 * Holds the per-vertex lists a block renderer fills and copies into a Mesh; one instance is reused
 * across calls, which clear the lists rather than reallocate them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshBuffer
{
    /// <summary>
    /// Initial capacity of each list, 147456 entries.
    /// </summary>
    public const int SCRATCHBUFFERSIZE = 64 * 2304;

    public Chunk chunk;

    public List<Vector3> newVertex = new List<Vector3>(SCRATCHBUFFERSIZE);
    public List<Color> newColor = new List<Color>(SCRATCHBUFFERSIZE);
    public List<Vector3> mainUV = new List<Vector3>(SCRATCHBUFFERSIZE);
    public List<Vector4> textureIndexes = new List<Vector4>(SCRATCHBUFFERSIZE);
    public List<Vector3> lightData = new List<Vector3>(SCRATCHBUFFERSIZE);
    public List<int> newTri = new List<int>(SCRATCHBUFFERSIZE);
}
