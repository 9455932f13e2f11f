/*
 * Drives a skeleton enemy. Every 0.1 s, think picks one of four behaviors: swing within 2 units,
 * chase a player within 10 units whom an unblocked ray reaches, walk on for 3 s after losing
 * sight, or wander and idle at random. update makes it jump when a short forward ray hits
 * something. It then moves through the base entity with its own heading, turns the model and tints
 * its materials from the light where it stands.
 */
using System;
using UnityEngine;

public class EntitySkellie : Entity
{
    /// <summary>
    /// Countdowns in seconds: timeToThink paces think calls, and timeToRethink paces wander
    /// choices.
    /// </summary>
    float timeToThink = 0;
    float timeToRethink = 0;
    Quaternion goRotation = Quaternion.identity;
    Vector3 goDir = Vector3.zero;
    /// <summary>
    /// True while chasing, so the first think without sight switches to walking on for 3 s.
    /// </summary>
    bool attacking = false;

    public Animation animation;
    public Material[] materials;

    void think()
    {
        bool going = false;
        var ediff = World.player.pos - pos;
        // Within 2 units it stops and faces the player; y is zeroed so the turn is horizontal
        // only, and a zero difference keeps the old rotation.
        if (ediff.magnitude < 2)
        {
            animation.CrossFade("Attack1h1", 0.3f);

            var tdiff = World.player.pos - pos;
            tdiff.y = 0;
            if (tdiff != Vector3.zero) goRotation = Quaternion.LookRotation(tdiff);
            goDir = Vector3.zero;
            STextDebugger.update("Skellie", "Swinging sword.");
            return;
        }


        if ((World.player.pos - pos).magnitude < 10)
        {
            // The ray starts at head height and ends at the player, so anything solid in between
            // stops the chase.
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
            animation.CrossFade("Walk", 0.3f);
            STextDebugger.update("Skellie", "Attacking player:\n " + tdiff);
        }
        else
        {
            // goDir and goRotation keep their chase values, so it walks on toward where it last
            // saw the player until the 3 s run out.
            if(attacking)
            {
                attacking = false;
                STextDebugger.update("Skellie", "Player lost, going to last seen position:\n " + goDir);
                timeToRethink = 3f;
                animation.CrossFade("Walk", 0.3f);

            }
            if (timeToRethink < 0)
            {
                // About 40 percent of choices walk, on a heading whose x and z both lie in [0, 1).
                if (TinyNoiseGen.get() > 0.6)
                {
                    Vector3 dir = new Vector3(TinyNoiseGen.get(), 0, TinyNoiseGen.get());
                    goRotation = Quaternion.LookRotation(dir);
                    goDir = new Vector3(0, 0, 1);
                    animation.CrossFade("Walk", 0.3f);
                    STextDebugger.update("Skellie", "Going towards:\n " + dir);
                }
                else
                {
                    goDir = Vector3.zero;
                    STextDebugger.update("Skellie", "Standing still");
                    animation.CrossFade("Idle1", 0.3f);

                }
                // The next wander choice comes after 2 to 6 seconds.
                timeToRethink = 2 + TinyNoiseGen.get() * 4;
            }
        }
    }

    public override void start()
    {
        // height is not set here, so the base entity value stays.
        goSpeed = 2;
        jumpSpeed = 6;
    }
    /// <summary>
    /// The rotation and direction arguments are ignored in favor of the skeleton's own goRotation
    /// and goDir.
    /// </summary>
    public override void update(float deltaTime, Quaternion discard1, Vector3 discard2)
    {
        timeToThink -= deltaTime;
        timeToRethink -= deltaTime;
        if (timeToThink < 0)
        {
            // Adding rather than resetting keeps think at about 10 calls per second even when a
            // frame overshoots.
            timeToThink += 0.1f;
            think();
        }

        // A ray starts radius above pos and probes 1 unit ahead along the horizontal heading. A
        // hit sets goDir.y to 1 for the base movement, and the value stays set until think writes
        // goDir again.
        if (goDir != Vector3.zero)
        {
            Vector3 forward = goRotation * new Vector3(goDir.x, 0, goDir.z);
            forward.Normalize();
            RayCollision cast = WorldRay.cast(pos + new Vector3(0, radius, 0), forward, 1);
            if (cast.hit)
                goDir.y = 1;
        }

        base.update(deltaTime, goRotation, goDir);

        MainTransform.rotation = goRotation;

        // Light is sampled at half body height; each channel takes the brighter of sunlight times
        // the terrain color and block light times _Color2, and emission gets half of that color.
        Block bl = World.getBlock(new Vector3i(pos + new Vector3(0, height/2, 0)));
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
