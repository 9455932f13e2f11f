/*
 * Runs world generation for chunks as ordered passes. Passes registered under a step index run
 * step by step from 0 to 9, and within a step in the order they were registered. 3D generation of
 * a chunk first makes sure the 2D passes for its x/z column have run and been marked in WorldMap.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GenerationPass
{
    public abstract void generateChunk2D(Vector2i pos);
    public abstract void generateChunk3D(Chunk c);
}

public static class ChunkGenerator
{
    /// <summary>
    /// Shared static noise instance built with seed 33.
    /// </summary>
    public static OpenSimplexNoise noise = new OpenSimplexNoise(33);
    static public List<GenerationPass>[] passes3D = new List<GenerationPass>[10];
    static public List<GenerationPass>[] passes2D = new List<GenerationPass>[10];
    static public List<ResourceDistributor>[] resourceDistributors = new List<ResourceDistributor>[10];

    /// <summary>
    /// Must run before any register call, because until then every pass list is null.
    /// </summary>
    public static void initialize()
    {
        for (int i = 0; i < 10; i++)
        {
            passes3D[i] = new List<GenerationPass>();
            passes2D[i] = new List<GenerationPass>();
        }
    }

    public static void registerPass3D(StepName step, GenerationPass pass)
    {
        // The StepName value is used directly as the array index, so it must lie in 0..9.
        passes3D[(int)step].Add(pass);
    }
    public static void registerPass2D(StepName step, GenerationPass pass)
    {
        passes2D[(int)step].Add(pass);
    }

    public static void generateChunk2D(Vector2i v)
    {
        for (int s = 0; s < 10; s++)
        {
            for (int p = 0; p < passes2D[s].Count; p++)
            {
                passes2D[s][p].generateChunk2D(v);
            }
        }
        // The column is marked only after all 2D passes have run, so generateChunk3D skips them
        // next time.
        WorldMap.setGenerated2D(v);
    }

    public static void generateChunk3D(Chunk c)
    {
        if (!WorldMap.getGenerated2D(c.pos.getXZ()))
        {
            generateChunk2D(c.pos.getXZ());
        }
        // This check comes after the 2D check, so an already generated chunk can still trigger its
        // column's missing 2D passes. The generated flag is not set here.
        if (c.generated) return;
        for (int s = 0; s < 10; s++)
        {
            for (int p = 0; p < passes3D[s].Count; p++)
            {
                passes3D[s][p].generateChunk3D(c);
            }
        }
    }
}
