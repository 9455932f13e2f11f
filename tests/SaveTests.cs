/*
 * Checks that world edits survive saving and loading, both across two separate game processes and
 * through direct save and load calls. It also checks that unknown keys load as false and that a
 * far chunk unloads into the save and is later rebuilt from its pooled object. The process tests
 * read the targeted block from "target" lines in the output.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Collects the text after every "target " line, in output order.
    /// </summary>
    static string[] targets(string output)
    {
        MatchCollection found = Regex.Matches(output, "target (.*)");
        string[] lines = new string[found.Count];
        for (int i = 0; i < found.Count; i++) lines[i] = found[i].Groups[1].Value;
        return lines;
    }

    [Fact]
    public void ABlockBrokenBeforeQuittingIsStillBrokenOnTheNextStart()
    {
        string dir = Directory.CreateTempSubdirectory("save").FullName;
        // Sixty frames let the player settle, then a brief downward look makes a target line
        // appear.
        string look = "run 60\nMouse Y=-4\nrun 2\nMouse Y=0\n";
        string[] first = targets(Game.runProcess(dir, look + "Fire1=1\nrun 2\nFire1=0\nquit\n"));
        string[] second = targets(Game.runProcess(dir, look));

        // The first run prints three targets, and the last one differs once Fire1 has broken a
        // block. The second run's target equals that last one, so the broken block was saved on
        // quit.
        Assert.Equal(3, first.Length);
        Assert.NotEqual(first[1], first[2]);
        Assert.Equal(first[2], second[1]);
        Assert.True(File.Exists(Path.Combine(dir, "worldSave/testsave/db1/Chunks/0_0_0")));
    }

    [Fact]
    public void SavedChunksAndHeightMapsReadBackEqual()
    {
        Game.start();
        Chunk c = WorldMap.getChunk(new Vector3i(0, 0, 0));
        // Cloned so that the edit at index 100 cannot change the baseline being compared.
        Block[] blocks = (Block[])c.blocks.Clone();
        WorldSave.saveChunk(c);
        c.blocks[100] = new Block(Blocks.BLOCK_GLASS);
        // Resetting generated shows that loadChunk itself marks the chunk as generated again.
        c.generated = false;
        Assert.True(WorldSave.loadChunk(c));
        Assert.Equal(blocks, c.blocks);
        Assert.True(c.generated);

        WorldHeightChunk heights = WorldMap.getWHC(new Vector2i(0, 0));
        WorldSave.saveHeightMap(heights);
        WorldHeightChunk back = new WorldHeightChunk(heights.pos);
        Assert.True(WorldSave.loadHeightMap(back));
        Assert.Equal(heights.topBlocks, back.topBlocks);
        Assert.Equal(heights.generatedChunks, back.generatedChunks);
        Assert.Equal(heights.biomeData[300].height, back.biomeData[300].height);
        Assert.Equal(heights.biomeData[300].humidity, back.biomeData[300].humidity, 0.0001);
    }

    [Fact]
    public void LoadingAKeyNeverSavedAnswersFalse()
    {
        Game.start();
        // Both keys were never saved, and each load must answer false.
        Assert.False(WorldSave.loadChunk(new Chunk { pos = new Vector3i(16000, 0, 0) }));
        Assert.False(WorldSave.loadHeightMap(new WorldHeightChunk(new Vector2i(3, 3))));
    }

    [Fact]
    public void FarChunkUnloadsIntoTheSaveAndItsObjectIsReusedByTheNextChunkMade()
    {
        Game.start();
        Chunk c = WorldMap.getChunk(new Vector3i(16, 0, 0));
        GameObject shown = c.gameObject;
        c.setBlock(3, 3, 3, new Block(Blocks.BLOCK_GLASS));
        Vector3 home = World.player.pos;
        // Moving the player 170 units away makes update return false, which unloads the chunk: it
        // is pooled, its active index is -1, it is removed from the map and its object is hidden.
        World.player.pos = new Vector3(c.pos.x + 170, home.y, c.pos.z);
        bool stays = c.update();
        World.player.pos = home;

        Assert.False(stays);
        Assert.True(c.pooled);
        Assert.Equal(-1, c.activeChunksIndex);
        Assert.Null(WorldMap.getChunk(c.pos));
        Assert.False(shown.activeSelf);

        // Remaking the same position reuses both the pooled Chunk and its GameObject, and reloads
        // the glass at local (3, 3, 3), which is world (19, 3, 3).
        Chunk made = WorldMap.getChunkAlwaysMake(new Vector3i(16, 0, 0));
        Assert.Same(c, made);
        Assert.Same(shown, made.gameObject);
        Assert.True(shown.activeSelf);
        Assert.Equal(Blocks.BLOCK_GLASS, World.getBlock(new Vector3i(19, 3, 3)).id);
    }
}
