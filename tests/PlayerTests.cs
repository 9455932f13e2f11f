/*
 * Checks how the player moves, targets blocks, breaks them and places them, how the block picker
 * scrolls, and how light and rays behave in the world. Input axes are set by typing "Axis=value"
 * into Game.type, and they stay held for the "run N" frames that follow until they are typed back
 * to 0. Most tests begin with Game.stand or Game.start, and they read and edit the shared World
 * state.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Runs zero frames only to get Game.type's report text, then parses the number after "chosen
    /// block". If that phrase is missing, int.Parse gets an empty string and throws.
    /// </summary>
    static int chosen()
    {
        return int.Parse(Regex.Match(Game.type("run 0"), "chosen block (\\d+)").Groups[1].Value);
    }

    [Fact]
    public void PlayerFallsOntoTheGroundWalksWhereTheCameraFacesAndJumps()
    {
        Game.stand(0.5f, 3, -0.5f, 90);
        Assert.True(World.player.grounded);
        Assert.Equal(1, World.player.pos.y, 1);
        // A fresh entity placed where the player landed must also ground after a single 1/60 s
        // update, so grounding does not depend on a fall leading up to it.
        Entity_changesd spare = new Entity_changesd { MainTransform = new GameObject("spare").transform, pos = World.player.pos };
        spare.update(1f / 60f, Quaternion.identity, Vector3.zero);
        Assert.True(spare.grounded);

        // With yaw 90, forward input moves the player along +x. Thirty frames carry it from x 0.5
        // into the 2–3.5 range while z stays at -0.5.
        Game.type("Vertical=1", "run 30", "Vertical=0");
        Assert.InRange(World.player.pos.x, 2, 3.5f);
        Assert.Equal(-0.5f, World.player.pos.z, 1);
        Assert.Equal(World.player.pos, Scene.player.transform.position);

        Game.type("UpDown=1", "run 5", "UpDown=0");
        Assert.True(World.player.pos.y > 1.2f);
        Game.type("run 60");
        Assert.True(World.player.grounded);
    }

    [Fact]
    public void SolidBlocksStopThePlayerAndFlyingMovesFreely()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        World.setBlock(new Vector3i(3, 1, -1), new Block(Blocks.BLOCK_GLASS));
        World.setBlock(new Vector3i(3, 2, -1), new Block(Blocks.BLOCK_GLASS));
        // The glass column fills x from 3 to 4. The player must stop 0.2 to 0.5 short of that face
        // instead of passing through.
        Game.type("Vertical=1", "run 60", "Vertical=0");
        World.setBlock(new Vector3i(3, 1, -1), new Block(Blocks.BLOCK_AIR));
        World.setBlock(new Vector3i(3, 2, -1), new Block(Blocks.BLOCK_AIR));
        Assert.InRange(World.player.pos.x, 2.5f, 2.8f);

        World.player.flying = true;
        float y = World.player.pos.y;
        // Thirty frames rising and then thirty idle frames must end exactly 2.5 higher, so nothing
        // pulls a flying player back down while it is idle.
        Game.type("UpDown=1", "run 30", "UpDown=0", "run 30");
        World.player.flying = false;
        Assert.Equal(y + 2.5f, World.player.pos.y, 1);
    }

    [Fact]
    public void LookingDownTargetsTheGroundAheadThatFire1BreaksOnceAndFire2Fills()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        // Looking upward leaves no target. The larger downward move that follows must leave the
        // camera pitched 60° down and show the target box.
        Game.type("Mouse Y=4", "run 1", "Mouse Y=0", "run 1");
        Assert.False(Scene.targetBox.activeSelf);
        Game.type("Mouse Y=-8", "run 1", "Mouse Y=0", "run 1");
        // One block ahead in +x and one below the feet, in the column (0, -1) that the player
        // stands in.
        Vector3i ahead = new Vector3i(1, 0, -1);
        Assert.Equal(60, Scene.mainCamera.transform.localEulerAngles.x, 1);
        Assert.True(Scene.targetBox.activeSelf);
        Assert.Equal(new Vector3(1, 0, -1), Scene.targetBox.transform.position);
        Assert.Contains("> CurrentBlock\n" + World.getBlock(ahead) + "\nVariation:0", Scene.debugText.GetComponent<Text>().text);

        Mesh mesh = WorldMap.getChunk(ahead).mesh;
        int vertices = mesh.vertexCount;
        // Fire1 is held for 10 frames, yet only the targeted block breaks: the block under it
        // survives. The changed vertex count shows that the chunk mesh was rebuilt.
        Game.type("Fire1=1", "run 10", "Fire1=0", "run 1");
        Assert.True(World.getBlock(ahead).isAir());
        Assert.False(World.getBlock(new Vector3i(1, -1, -1)).isEmpty());
        Assert.NotEqual(vertices, mesh.vertexCount);

        // Fire2 fills the emptied cell with whatever block the picker currently has chosen.
        Game.type("Fire2=1", "run 1", "Fire2=0", "run 1");
        Assert.Equal(chosen(), World.getBlock(ahead).id);
    }

    [Fact]
    public void ScrollWheelStepsTheChosenBlockAndWrapsBothWays()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        // The scroll axis is held at 1, so the choice steps each frame until it reaches leaves.
        Game.type("Mouse ScrollWheel=1");
        while (chosen() != Blocks.BLOCK_LEAVES) Game.type("run 1");
        Game.type("Mouse ScrollWheel=0", "run 1");
        Assert.Equal(72, Scene.previewBox.GetComponent<MeshFilter>().mesh.vertexCount);
        Game.type("Mouse ScrollWheel=1", "run 1", "Mouse ScrollWheel=0");
        // One step past leaves (9) wraps to 2 and one step back wraps to 9, so ids 0 and 1 are
        // never offered.
        Assert.Equal(2, chosen());
        Game.type("Mouse ScrollWheel=-1", "run 1", "Mouse ScrollWheel=0");
        Assert.Equal(9, chosen());
        float spin = Scene.previewBox.transform.localEulerAngles.y;
        Game.type("Mouse ScrollWheel=1", "run 1", "Mouse ScrollWheel=0", "run 1");
        Assert.Equal(2, chosen());
        Assert.Equal(36, Scene.previewBox.GetComponent<MeshFilter>().mesh.vertexCount);
        // The preview box keeps spinning between frames.
        Assert.NotEqual(spin, Scene.previewBox.transform.localEulerAngles.y);
    }

    [Fact]
    public void DiggingUnderOpenSkyLetsTheSunInAndPlacedGlowstoneLightsItsNeighbours()
    {
        Game.start();
        Vector3i hole = new Vector3i(2, 0, -1);
        // Opening the cell at (2, 0, -1) to the sky gives full sunlight of 15.
        World.setBlock(hole, new Block(Blocks.BLOCK_AIR));
        Assert.Equal(15, World.getBlock(hole).getSunLight());
        World.setBlock(hole, new Block(Blocks.BLOCK_GRASS));
        Vector3i roof = new Vector3i(7, 2, -1), under = new Vector3i(7, 1, -1);
        // Under a roof the cell at y 1 gets 14, one less than the open sky beside it. Removing the
        // roof restores 15, and the column's highest block drops back to 0.
        World.setBlock(roof, new Block(Blocks.BLOCK_DIRT));
        Assert.Equal(14, World.getBlock(under).getSunLight());
        World.setBlock(roof, new Block(Blocks.BLOCK_AIR));
        Assert.Equal(15, World.getBlock(under).getSunLight());
        Assert.Equal(0, WorldMap.getHighestBlock(new Vector2i(7, -1)));

        // The three-block tunnel at y -6 starts dark. Glowstone at x 8 then lights x 9, 10 and 11
        // at 14, 13 and 12, one less per block.
        for (int x = 9; x <= 11; x++) World.setBlock(new Vector3i(x, -6, -1), new Block(Blocks.BLOCK_AIR));
        Assert.Equal(0, World.getBlock(new Vector3i(10, -6, -1)).getLight());
        World.setBlock(new Vector3i(8, -6, -1), new Block(Blocks.BLOCK_GLOWSTONE));
        Assert.Equal(14, World.getBlock(new Vector3i(9, -6, -1)).getLight());
        Assert.Equal(13, World.getBlock(new Vector3i(10, -6, -1)).getLight());
        Assert.Equal(12, World.getBlock(new Vector3i(11, -6, -1)).getLight());
    }

    [Fact]
    public void RayFindsTheFirstSolidBlockAndTheFaceItEntered()
    {
        Game.start();
        // Cast from y 5.5 straight down, the ray hits the top (+y) face of (7, 0, -1) at y 1, so
        // the distance is 5.5 - 1 = 4.5.
        RayCollision down = WorldRay.cast(new Vector3(7.5f, 5.5f, -0.5f), new Vector3(0, -1, 0), 10);
        Assert.True(down.hit);
        Assert.Equal(new Vector3i(7, 0, -1), down.position);
        Assert.Equal(new Vector3i(0, 1, 0), down.faceVector);
        Assert.Equal(4.5f, down.distance, 3);
        // A limit of 4 stops short of 4.5 even though the direction vector has length 2, so the
        // direction's length does not stretch the range. A ray cast upward hits nothing.
        Assert.False(WorldRay.cast(new Vector3(7.5f, 5.5f, -0.5f), new Vector3(0, -2, 0), 4).hit);
        Assert.False(WorldRay.cast(new Vector3(7.5f, 5.5f, -0.5f), new Vector3(0, 1, 0), 10).hit);
    }

    [Fact]
    public void PointToVoxelGivesTheOffsetToTheNearestFaceEdgeOrCorner()
    {
        // The result is the offset from the point to the nearest point of the voxel's unit box,
        // and it is zero inside or on the box. For example, y 2.1 against the box from 1 to 2
        // gives -0.1, and (1.5, 2.5, 1.5) against voxel 0 gives the corner offset (-0.5, -1.5,
        // -0.5).
        Assert.Equal(Vector3.zero, Physics.pointToVoxel(new Vector3(0.5f, 1.5f, 0.5f), new Vector3i(0, 1, 0)));
        Assert.Equal(new Vector3(0, -0.1f, 0), Physics.pointToVoxel(new Vector3(0.5f, 2.1f, 0.5f), new Vector3i(0, 1, 0)));
        Assert.Equal(new Vector3(0.3f, 0, 0), Physics.pointToVoxel(new Vector3(-0.3f, 1.5f, 0.5f), new Vector3i(0, 1, 0)));
        Assert.Equal(new Vector3(-0.5f, -1.5f, -0.5f), Physics.pointToVoxel(new Vector3(1.5f, 2.5f, 1.5f), new Vector3i(0, 0, 0)));
        Assert.Equal(Vector3.zero, Physics.pointToVoxel(new Vector3(1, 1.5f, 0.5f), new Vector3i(0, 1, 0)));
    }
}
