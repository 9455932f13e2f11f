/*
 * Checks what a fresh start and the running frames produce: registered blocks and generator
 * passes, the spawn height, generated and meshed chunks around the player, terrain layers,
 * lighting, the day colour cycle, the texture atlas cache, face culling in meshes and the range of
 * noise draws. Most tests call Game.start first and then read the shared World, WorldMap and Scene
 * state.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void StartRegistersTheModsAndPlacesThePlayerAboveTheGround()
    {
        Game.start();
        // Ten definitions are registered in id order, from NULLBLOCK at 0 to leaves at 9, and each
        // checked generator step holds exactly one pass.
        Assert.Equal(10, BlockDefinition.id_counter);
        string[] names = { "NULLBLOCK", "air", "block/grass", "block/dirt", "block/stone", "block/snow", "block/glowstone", "block/glass", "block/log", "block/leaves" };
        for (int i = 0; i < names.Length; i++) Assert.Equal(names[i], Blocks.definitions[i].name);
        Assert.Single(ChunkGenerator.passes2D[(int)StepName.Terrain]);
        Assert.Single(ChunkGenerator.passes2D[(int)StepName.Trees]);
        Assert.Single(ChunkGenerator.passes3D[(int)StepName.Terrain]);
        Assert.Single(ChunkGenerator.passes3D[(int)StepName.Lighting]);
        Assert.True(Directory.Exists("worldSave/testsave"));
        // The spawn sits 4 above the biome height at the origin.
        Assert.Equal(WorldMap.getBiomeData(new Vector2i(0, 0)).height + 4, Game.spawn.y, 1);
    }

    [Fact]
    public void FramesGenerateTheTerrainAroundThePlayerAndDrawEachChunk()
    {
        Game.start();
        // The origin chunk and its neighbours toward -x, -z and -y must each be generated, be
        // named "go" plus their position, and have a non-empty mesh. Each mesh has one triangle
        // index, one colour and one entry in each of three UV channels per vertex.
        foreach (Vector3i at in new Vector3i[] { new Vector3i(0, 0, 0), new Vector3i(-16, 0, 0), new Vector3i(0, 0, -16), new Vector3i(0, -16, 0) })
        {
            Chunk c = WorldMap.getChunk(at);
            Assert.True(c.generated);
            Assert.Equal("go" + at, c.gameObject.name);
            Assert.True(c.mesh.vertexCount > 0);
            Assert.Equal(c.mesh.vertexCount, c.mesh.triangles.Length);
            Assert.Equal(c.mesh.vertexCount, c.mesh.colors.Length);
            List<Vector4> uv = new List<Vector4>();
            for (int channel = 0; channel < 3; channel++)
            {
                c.mesh.GetUVs(channel, uv);
                Assert.Equal(c.mesh.vertexCount, uv.Count);
            }
        }
        // In column (-8, 10) the layers are grass on top, dirt below it and stone 9 down, with
        // fully sunlit air above.
        int height = WorldMap.getBiomeData(new Vector2i(-8, 10)).height;
        Assert.Equal(Blocks.BLOCK_GRASS, World.getBlock(new Vector3i(-8, height, 10)).id);
        Assert.Equal(Blocks.BLOCK_DIRT, World.getBlock(new Vector3i(-8, height - 1, 10)).id);
        Assert.Equal(Blocks.BLOCK_STONE, World.getBlock(new Vector3i(-8, height - 9, 10)).id);
        Block sky = World.getBlock(new Vector3i(-8, height + 1, 10));
        Assert.True(sky.isAir());
        Assert.Equal(15, sky.getSunLight());
        Assert.Equal(Blocks.BLOCK_LOG, World.getBlock(new Vector3i(-7, 0, 12)).id);
        Assert.Equal(Blocks.BLOCK_LEAVES, World.getBlock(new Vector3i(2, 4, 11)).id);
        Assert.Equal(15, World.getBlock(new Vector3i(2, 5, 11)).getSunLight());
        Assert.Equal(Blocks.BLOCK_GRASS, World.getBlock(new Vector3i(30, 0, 1)).id);
        bool ore = false;
        // At least one stone block below the origin must carry a nonzero variation.
        foreach (Block b in WorldMap.getChunk(new Vector3i(0, -16, 0)).blocks) ore |= b.id == Blocks.BLOCK_STONE && b.getVariation() > 0;
        Assert.True(ore);
    }

    [Fact]
    public void TerrainMaterialFollowsTheDayAndCountsSixteenFramesASecond()
    {
        Game.type("run 30");
        // Time in seconds at 60 frames a second. The colour blends from day to night by |t - 30| /
        // 60; for example, t = 0.5 gives 29.5 / 60, about 0.49.
        float t = Time.frameCount / 60f;
        Color expected = Color.Lerp(new Color(0.95f, 0.93f, 0.9f), new Color(0.05f, 0.05f, 0.09f), Mathf.Abs(t - 30) / 60);
        Assert.Equal(expected.r, Scene.terrain.color.r, 2);
        Assert.Equal(expected.b, Scene.terrain.color.b, 2);
        // _Frame advances 16 per second and may lag up to 2 behind.
        Assert.InRange(Scene.terrain.GetFloat("_Frame"), t * 16 - 2, t * 16);
    }

    [Fact]
    public void AtlasGivesMissingTexturesThePlaceholderAndIsReadBackFromTheCache()
    {
        Game.start();
        string file = "cache/textures/Base_0.1.9!Trees_0.0.1!";
        byte[] raw = File.ReadAllBytes(file);
        // The byte offset of pixel 992 * 1024 at four bytes per pixel. That pixel must be pure
        // white.
        int air = 992 * 1024 * 4;
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, new byte[] { raw[air], raw[air + 1], raw[air + 2], raw[air + 3] });

        // After 7 is written into the cached file, a reload must return 7, so loadTextures reads
        // the cache instead of rebuilding the atlas.
        raw[air] = 7;
        File.WriteAllBytes(file, raw);
        MageLands.loadTextures();
        Assert.Equal(7, MageLands.mainAtlas.GetPixels32()[992 * 1024].r);
    }

    [Fact]
    public void FacesAreHiddenBetweenBlocksOfOneRenderGroupAndDrawnAgainstGlass()
    {
        Game.start();
        // A chunk high above the terrain, with two stone blocks touching: each keeps 5 of its 6
        // faces at 6 vertices each, 60 in all.
        Chunk c = WorldMap.getChunkAlwaysMake(new Vector3i(0, 160, 0));
        if (!c.generated) c.generate();
        c.setBlock(8, 8, 8, new Block(Blocks.BLOCK_STONE));
        c.setBlock(9, 8, 8, new Block(Blocks.BLOCK_STONE));
        MageLands.blockRenderer.RenderChunk(c);
        Assert.Equal(2 * 5 * 6, c.mesh.vertexCount);

        c.setBlock(9, 8, 8, new Block(Blocks.BLOCK_GLASS));
        MageLands.blockRenderer.RenderChunk(c);
        // Against glass, the stone draws all 6 faces (36 vertices) and the glass adds 72.
        Assert.Equal(6 * 6 + 6 * 12, c.mesh.vertexCount);
    }

    [Fact]
    public void GeneratedLightFallsByOnePerBlockFromGlowstone()
    {
        Game.start();
        // Generation placed glowstone here, and its light falls by one per block upward: 14, 13,
        // 12.
        Assert.Equal(Blocks.BLOCK_GLOWSTONE, World.getBlock(new Vector3i(3, 1, -9)).id);
        Assert.Equal(14, World.getBlock(new Vector3i(3, 2, -9)).getLight());
        Assert.Equal(13, World.getBlock(new Vector3i(3, 3, -9)).getLight());
        Assert.Equal(12, World.getBlock(new Vector3i(3, 4, -9)).getLight());
    }

    [Fact]
    public void NoiseDrawsStayBelowTheirMaximumAtTheTopOfTheStateRange()
    {
        TinyNoiseGen.x = 0;
        // The noise state is set directly, and get(8) must return 7, the highest value below 8.
        TinyNoiseGen.w = 0xFFFFE000;
        Assert.Equal(7, TinyNoiseGen.get(8));
    }
}
