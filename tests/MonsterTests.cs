/*
 * Runs monsters through the game's frame loop and checks their animation, debug overlay text,
 * position and material colour. Each test stands the player at (0.5, 1, -0.5) facing yaw 90,
 * places a monster with put, then advances frames by typing "run N". The assertions read shared
 * static World and Scene state, so a monster must be placed before the frames run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MonsterTests
{
    /// <summary>
    /// Looked up in the live entity list on every read rather than cached.
    /// </summary>
    static Entity goblin { get { return World.entities.Find(e => e is EntityGoblin); } }
    static Entity skellie { get { return World.entities.Find(e => e is EntitySkellie); } }

    static void put(Entity monster, float x, float y, float z)
    {
        monster.pos = new Vector3(x, y, z);
        // Velocity is zeroed so that motion left over from earlier frames does not carry the
        // monster off the spot it was placed on.
        monster.velocity = Vector3.zero;
    }

    static string overlay { get { return Scene.debugText.GetComponent<Text>().text; } }

    [Fact]
    public void MonsterBesideThePlayerAttacksAndTheOverlaySaysSo()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        put(skellie, 2, 1, -0.5f);
        Game.type("run 10");
        Assert.Equal("Attack1h1", Scene.skellie.GetComponent<Animation>().playing);
        // A monster's overlay entry is "> " and its name, followed by its current action on the
        // next line.
        Assert.Contains("> Skellie\nSwinging sword.\n", overlay);
    }

    [Fact]
    public void MonsterWithAClearLineRunsAtThePlayer()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        put(goblin, 6.5f, 1, -0.5f);
        Game.type("run 30");
        Assert.Equal("run", Scene.goblin.GetComponent<Animation>().playing);
        Assert.Contains("> Goblin\nAttacking player", overlay);
        // The goblin starts at x 6.5. After 30 frames it must have closed in by at least 1 unit
        // without reaching the player at x 0.5.
        Assert.InRange(goblin.pos.x, 3, 5.5f);
        Assert.Equal(goblin.pos, Scene.goblin.transform.position);
    }

    [Fact]
    public void ASolidBlockBetweenStopsTheChase()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        World.setBlock(new Vector3i(3, 1, -1), new Block(Blocks.BLOCK_GLASS));
        World.setBlock(new Vector3i(3, 2, -1), new Block(Blocks.BLOCK_GLASS));
        put(goblin, 6.5f, 1, -0.5f);
        Game.type("run 12");
        // The glass is cleared before the assertion, so a failing check still leaves the world
        // open for the tests that follow.
        World.setBlock(new Vector3i(3, 1, -1), new Block(Blocks.BLOCK_AIR));
        World.setBlock(new Vector3i(3, 2, -1), new Block(Blocks.BLOCK_AIR));
        Assert.DoesNotContain("> Goblin\nAttacking player", overlay);
    }

    [Fact]
    public void MonsterTakesTheLightWhereItStands()
    {
        Game.stand(0.5f, 1, -0.5f, 90);
        Material skin = Scene.goblin.GetComponent<Renderer>().material;
        put(goblin, 7.5f, 1, -0.5f);
        Game.type("run 1");
        Assert.Equal(Scene.terrain.color.r, skin.color.r, 0.01);
        // Emission green must be half of the diffuse green, to 4 decimal places.
        Assert.Equal(skin.color.g / 2, skin.GetColor("_Emission").g, 4);

        // At y -5 the goblin is underground. Its red should be the brighter of the terrain's
        // _Color and _Color2 reds, scaled by the darkest light level.
        put(goblin, 7.5f, -5, -0.5f);
        Game.type("run 1");
        Assert.Equal(Mathf.Max(Scene.terrain.color.r, Scene.terrain.GetColor("_Color2").r) * Block.lightLevels[0], skin.color.r, 0.001);
    }
}
