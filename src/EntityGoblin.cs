/*
 * Drives a goblin enemy. Every 0.05 s, think picks one of four behaviors: swing in melee range,
 * chase a player it can see, run on for 3 s after losing sight, or wander and idle at random. Each
 * choice sets a heading and an animation. update passes that heading to the base entity movement,
 * turns the model toward it and tints the materials from the light where the goblin stands. All
 * randomness comes from the shared TinyNoiseGen state.
 */
using UnityEngine;

public class EntityGoblin : Entity
{
    /// <summary>
    /// Countdowns in seconds: timeToThink paces think calls, and timeToRethink paces wander
    /// choices.
    /// </summary>
    float timeToThink = 0;
    float timeToRethink = 0;
    /// <summary>
    /// Heading and local move direction passed to base.update; z = 1 means forward along
    /// goRotation.
    /// </summary>
    Quaternion goRotation = Quaternion.identity;
    Vector3 goDir = Vector3.zero;
    /// <summary>
    /// True while chasing, so the first think without sight switches to running on for 3 s.
    /// </summary>
    bool attacking = false;

    public Animation animation;
    public Material[] materials;

    void think()
    {
        bool going = false;
        var ediff = World.player.pos - pos;
        // Within 1 unit it stops and swings; y is zeroed before LookRotation so it only turns
        // about the vertical axis, and a zero difference keeps the old rotation.
        if (ediff.magnitude < 1)
        {
            animation.CrossFade("attack01", 0.1f);

            var tdiff = World.player.pos - pos;
            tdiff.y = 0;
            if (tdiff != Vector3.zero) goRotation = Quaternion.LookRotation(tdiff);
            goDir = Vector3.zero;
            STextDebugger.update("Goblin", "Swinging sword.");
            return;
        }


        if ((World.player.pos - pos).magnitude < 10)
        {
            // The ray from head height ends at the player, so any solid block between them stops the
            // chase.
            var cast = WorldRay.cast(pos + new Vector3(0, (height + radius), 0), (World.player.pos - pos), ediff.magnitude);
            if (!cast.hit)
            {
                going = true;
            }
        }

        if (going)
        {
            attacking = true;
            var tdiff = World.player.pos - pos;
            tdiff.y = 0;
            if (tdiff != Vector3.zero) goRotation = Quaternion.LookRotation(tdiff);
            goDir = new Vector3(0, 0, 1);
            animation.CrossFade("run", 0.1f);
            STextDebugger.update("Goblin", "Attacking player:\n " + tdiff);
        }
        else
        {
            // goDir and goRotation still hold the chase values, so it keeps running along the last
            // seen heading until the 3 s run out.
            if (attacking)
            {
                attacking = false;
                STextDebugger.update("Goblin", "Player lost, going to last seen position:\n " + goDir);
                timeToRethink = 3f;
                animation.CrossFade("run", 0.1f);

            }
            if (timeToRethink < 0)
            {
                // About 30 percent of choices walk; both components lie in [0, 1), so the heading
                // falls between +x and +z.
                if (TinyNoiseGen.get() > 0.7)
                {
                    Vector3 dir = new Vector3(TinyNoiseGen.get(), 0, TinyNoiseGen.get());
                    goRotation = Quaternion.LookRotation(dir);
                    goDir = new Vector3(0, 0, 1);
                    animation.CrossFade("run", 0.1f);
                    STextDebugger.update("Goblin", "Going towards:\n " + dir);
                }
                else
                {
                    goDir = Vector3.zero;
                    STextDebugger.update("Goblin", "Standing still");
                    animation.CrossFade("stand", 0.1f);

                }
                // The next wander choice comes after 2 to 6 seconds.
                timeToRethink = 2 + TinyNoiseGen.get() * 4;
            }
        }
    }

    public override void start()
    {
        goSpeed = 3;
        height = 0.2f;
        jumpSpeed = 4.5f;
    }
    /// <summary>
    /// The rotation and direction arguments are ignored; the goblin's own goRotation and goDir go
    /// to base.update.
    /// </summary>
    public override void update(float deltaTime, Quaternion discard1, Vector3 discard2)
    {
        timeToThink -= deltaTime;
        timeToRethink -= deltaTime;
        if (timeToThink < 0)
        {
            // Adding rather than resetting keeps think at about 20 calls per second even when a
            // frame overshoots.
            timeToThink += 0.05f;
            think();
        }

        // When stopped is set while moving, y = 1 is passed to the base movement, and goDir keeps
        // it until think writes goDir again.
        if (stopped&&goDir != Vector3.zero)
        {
                goDir.y = 1;
        }

        base.update(deltaTime, goRotation, goDir);

        MainTransform.rotation = goRotation;

        // Light is sampled at half body height. Each channel takes the brighter of sunlight times
        // the terrain color and block light times _Color2, and emission gets half of that color.
        Block bl = World.getBlock(new Vector3i(pos + new Vector3(0, height / 2, 0)));
        Color sunColor = World.terrainMaterial.color * bl.getSunLightFloat();
        Color blockColor = World.terrainMaterial.GetColor("_Color2") * bl.getLightFloat();
        Color finalColor = sunColor;
        if (blockColor.r > finalColor.r) finalColor.r = blockColor.r;
        if (blockColor.g > finalColor.g) finalColor.g = blockColor.g;
        if (blockColor.b > finalColor.b) finalColor.b = blockColor.b;
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i].SetColor("_Emission", finalColor / 2);
            materials[i].color = finalColor;
        }
    }
}
