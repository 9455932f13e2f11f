/*
 * Moves one entity per frame, with its body modelled as spheres of one radius at the foot, middle
 * and head, against solid blocks. update turns input into velocity by mode: flying and grounded
 * replace velocity, while airborne adds slight steering and gravity. The frame's displacement is
 * split into small substeps. After each substep the surrounding cells are probed in the fixed
 * order of the tables below, and any sphere overlapping a solid cell is pushed out. The floor
 * probe sets grounded, which the next call reads to pick the mode.
 */
using UnityEngine;

public class Entity_NP
{
    /// <summary>
    /// Offsets from the foot block covering the 3x3 columns from one level below to two above,
    /// minus the two cells the body fills (34 entries). update relies on this order: index 0 is the
    /// floor, index 1 the ceiling, indices 2 to 9 the four side neighbours at levels 0 and 1, and
    /// the rest are edges and then corners.
    /// </summary>
    public static readonly Vector3i[] probeOrderH2 = new Vector3i[] {//Head height2
        new Vector3i(0,-1,0), new Vector3i(0,2,0),
        new Vector3i(0,0,-1), new Vector3i(0,0,1),
        new Vector3i(-1,0,0), new Vector3i(1,0,0),
        new Vector3i(0,1,-1), new Vector3i(0,1,1),
        new Vector3i(-1,1,0), new Vector3i(1,1,0),
        new Vector3i(0,-1,-1), new Vector3i(0,-1,1),
        new Vector3i(-1,-1,0), new Vector3i(1,-1,0),
        new Vector3i(0,2,-1), new Vector3i(0,2,1),
        new Vector3i(-1,2,0), new Vector3i(1,2,0),
        new Vector3i(-1,0,-1), new Vector3i(-1,0,1), new Vector3i(1,0,1), new Vector3i(1,0,-1),
        new Vector3i(-1,1,-1), new Vector3i(-1,1,1), new Vector3i(1,1,1), new Vector3i(1,1,-1),
        new Vector3i(-1,-1,-1), new Vector3i(-1,-1,1), new Vector3i(1,-1,1), new Vector3i(1,-1,-1),
        new Vector3i(-1,2,-1), new Vector3i(-1,2,1), new Vector3i(1,2,1), new Vector3i(1,2,-1)
    };
    /// <summary>
    /// Same layout for a body spanning three levels, with the ceiling at y 3 (42 entries). Indices
    /// 2 to 9 still cover only levels 0 and 1, so the level 2 side cells fall into the push-only
    /// group.
    /// </summary>
    public static readonly Vector3i[] probeOrderH3 = new Vector3i[] {
            new Vector3i(0,-1,0), new Vector3i(0,3,0),
            new Vector3i(0,0,-1), new Vector3i(0,0,1),
            new Vector3i(-1,0,0), new Vector3i(1,0,0),
            new Vector3i(0,1,-1), new Vector3i(0,1,1),
            new Vector3i(-1,1,0), new Vector3i(1,1,0),
            new Vector3i(0,2,-1), new Vector3i(0,2,1),
            new Vector3i(-1,2,0), new Vector3i(1,2,0),

            new Vector3i(0,-1,-1), new Vector3i(0,-1,1),
            new Vector3i(-1,-1,0), new Vector3i(1,-1,0),
            new Vector3i(0,3,-1), new Vector3i(0,3,1),
            new Vector3i(-1,3,0), new Vector3i(1,3,0),
            new Vector3i(-1,0,-1), new Vector3i(-1,0,1), new Vector3i(1,0,1), new Vector3i(1,0,-1),
            new Vector3i(-1,1,-1), new Vector3i(-1,1,1), new Vector3i(1,1,1), new Vector3i(1,1,-1),
            new Vector3i(-1,2,-1), new Vector3i(-1,2,1), new Vector3i(1,2,1), new Vector3i(1,2,-1),

            new Vector3i(-1,-1,-1), new Vector3i(-1,-1,1), new Vector3i(1,-1,1), new Vector3i(1,-1,-1),
            new Vector3i(-1,3,-1), new Vector3i(-1,3,1), new Vector3i(1,3,1), new Vector3i(1,3,-1)
        };

    public Transform MainTransform;
    public Vector2 rotation;
    public Vector3 pos;
    public Vector3 velocity;
    public bool isPlayer;
    /// <summary>
    /// The foot sphere's centre sits this far above pos.
    /// </summary>
    public float radius = 0.2f;
    public float margin = 0.03f;
    /// <summary>
    /// Distance from the foot sphere centre to the head sphere centre, 1.4, so the head centre is
    /// 1.6 above pos.
    /// </summary>
    public float height = .8f + .6f;
    /// <summary>
    /// Speed when walking or flying, and the cap on horizontal speed while airborne.
    /// </summary>
    public float goSpeed = 5f;
    public float jumpSpeed = 4.5f;
    public bool flying;
    public bool stopped;
    /// <summary>
    /// Written by the floor probe and read on the next call to choose between grounded and airborne
    /// movement.
    /// </summary>
    public bool grounded;

    public virtual void start()
    {
    }

    /// <summary>
    /// goDir x and z are rotated by rotation. goDir y is added as vertical input when flying, and
    /// triggers a jump when it is positive and the entity is grounded.
    /// </summary>
    public virtual void update(float deltaTime, Quaternion rotation, Vector3 goDir)
    {
        // direction:

        Vector3 dir = goDir;

        // apply camera rotation to it:
        if (flying)
        {
            // we can fly in 3 dimensions, y flip is italized by the controls (ctrl/space)
            dir = rotation * new Vector3(goDir.x,0,goDir.z);
            // Vertical input is added after the rotation, so it stays along world up.
            dir.y += goDir.y;
        }
        else
        {
            // not flying, full movement (x/z plane);
            dir = rotation * new Vector3(goDir.x, 0, goDir.z);
            // Drops any vertical part a pitched rotation adds, keeping walking in the horizontal
            // plane.
            dir.y = 0;
        }

        // normalize revection vector:
        dir.Normalize();


        // set velocity according to status:
        if (flying)
        {
            // fly in the direction I set, set velocity to speed, done.
            dir *= goSpeed;
            // No gravity or inertia while flying: velocity is replaced on each call.
            velocity = dir;
        }
        else if (grounded)
        {
            // set player velocity according to run:
            dir *= goSpeed;
            velocity = dir;

            velocity.y = 0;

            // jumping:
            if (goDir.y > 0)
            {
                // we now add directional velocity to allow more than just vertical jumps:
                velocity.y = jumpSpeed;
                // A jump keeps the run velocity and adds vertical speed, for example running along
                // z at 5 gives (0, 4.5, 5).
                dir = velocity;
            }
            else
            {
                dir.y = 0;
            }

            velocity = dir;
        }
        else
        {
            // os velocity away from less aggressive:
            velocity.x += dir.x * goSpeed * .04f;
            // Airborne steering adds 4% of goSpeed per call (0.2 at a goSpeed of 5), not scaled by
            // deltaTime, on top of the existing velocity.
            velocity.z += dir.z * goSpeed * .04f;

            // get needed velocity change:
            Vector2 neededVelocityChange = new Vector2(velocity.x, velocity.z);

            // check if over-accelerated:
            if (neededVelocityChange.sqrMagnitude > goSpeed * goSpeed)
            {
                // Caps horizontal speed at goSpeed: (4, 4) has length 5.66, so it becomes about
                // (3.54, 3.54).
                neededVelocityChange.Normalize();
                velocity.x = neededVelocityChange.x * goSpeed;
                velocity.z = neededVelocityChange.y * goSpeed;
            }

            // Gravity of 10 per second squared, with falling speed capped at 60.
            velocity.y -= 10 * deltaTime;
            if (velocity.y < -60)
            {
                velocity.y = -60;
            }
        }
        Vector3 vel = velocity * deltaTime;


        // subdivide the movement vector so we don't go into a block:
        float mag = vel.magnitude;
        int subdivisions = 1;
        if (mag > 0.05f)
        {
            // Keeps each step far smaller than the 0.2 radius: a move of 0.3 becomes 15 substeps
            // of 0.02. Moves up to 0.05 take a single step.
            subdivisions = (int)(mag / 0.02f);
            vel /= subdivisions;
        }


        // iterative subdivided collision resolution:
        for (int sub = 0; sub < subdivisions; sub++)
        {
            // The position moves first, and the probes below then correct the new position.
            pos += vel;
            Vector3 ppos = pos;
            ppos.y += radius;
            Vector3 ppos2 = pos;
            ppos2.y += (radius + height / 2);
            Vector3 ppos3 = pos;
            ppos3.y += (radius + height);
            // block position of calculation:
            Vector3i oneBlockLow = new Vector3i(ppos);
            // If the head block lies more than one level above the foot block, the body spans
            // three levels and needs the taller table and the middle sphere.
            Vector3i oneBlockHigh = new Vector3i(ppos3);
            // Indexed by probe y + 1: slots 0 and 1 (levels -1 and 0) use the foot sphere, and
            // slots 3 and 4 use the head sphere.
            Vector3[] checkPositions = new Vector3[5] { ppos, ppos, ppos3, ppos3, ppos3 };
            Vector3i[] probeOrder;
            if (oneBlockHigh.y > oneBlockLow.y + 1)
            {
                checkPositions[2] = ppos2;
                probeOrder = probeOrderH3;
            }
            else
            {
                checkPositions[2] = ppos3;
                probeOrder = probeOrderH2;
            }
            // [important][we probe each diagonal upward first so, we only need to chech
            // vertical margin once!]

            // probe order:
            //-1, 2
            //+-1, 0-1, or 0-2, 0-3 for x and y
            // the 2 diag sides,
            // the rest

            // check floor:
            if (World.getBlock(oneBlockLow + probeOrder[0]).getDefinition().solid)
            {
                Vector3 vp = Physics.pointToVoxel(checkPositions[probeOrder[0].y + 1], oneBlockLow + probeOrder[0]);
                if (vp.sqrMagnitude < radius * radius)
                {
                    grounded = true;
                    float vmag = vp.magnitude;
                    if (vmag == 0) vmag = 0.0001f;
                    // Shifts pos by radius − |vp| against vp. With |vp| at 0.15 the factor is 1/3,
                    // which gives a 0.05 move.
                    Vector3 neededMovement = ((radius / (vmag) - 1) * (vp));
                    pos -= neededMovement;
                    // Landing stops only downward speed, so contact while rising does not cancel a
                    // jump.
                    if (velocity.y < 0)
                    {
                        vel.y = 0;
                        velocity.y = 0;
                    }
                }
                else if (vp.sqrMagnitude < (radius + 0.05) * (radius + 0.05))
                {
                    grounded = true;
                }
                else
                {
                    grounded = false;
                }
            }
            else
            {
                // grounded is recomputed on every substep, and the last substep decides what the
                // next call sees.
                grounded = false;
            }

            // check Ceiling:
            if (World.getBlock(oneBlockLow + probeOrder[1]).getDefinition().solid)
            {
                // The ceiling probe's y is 2 or 3, and both map to the head sphere.
                Vector3 vp = Physics.pointToVoxel(checkPositions[probeOrder[1].y + 1], oneBlockLow + probeOrder[1]);
                if (vp.sqrMagnitude < radius * radius)
                {
                    float vmag = vp.magnitude;
                    if (vmag == 0) vmag = 0.0001f;
                    Vector3 neededMovement = ((radius / (vmag) - 1) * (vp));
                    pos -= neededMovement;
                    if (velocity.y > 0)
                    {
                        vel.y = 0;
                        velocity.y = 0;
                    }
                }
            }


            // check first level horizontal:
            for (int i = 2; i < 10; i++)
            {
                // Side neighbours at levels 0 and 1; only these cells also cancel velocity.
                if (World.getBlock(oneBlockLow + probeOrder[i]).getDefinition().solid)
                {
                    // Level 1 cells use slot 2, which holds the head sphere for a two-level body
                    // and the middle sphere for a three-level body.
                    Vector3 vp = Physics.pointToVoxel(checkPositions[probeOrder[i].y + 1], oneBlockLow + probeOrder[i]);

                    // set radius (quadratic distance):
                    if (vp.sqrMagnitude < radius * radius)
                    {
                        float vmag = vp.magnitude;
                        if (vmag == 0) vmag = 0.0001f;

                        Vector3 neededMovement = ((radius / (vmag) - 1) * (vp));
                        pos -= neededMovement;

                        // Zeroes an axis only when moving toward that neighbour. With probe x of
                        // 1, a vel.x of 0.02 stops x motion, while -0.02 keeps it.
                        if (probeOrder[i].x!=0 && Mathf.Sign(vel.x) == Mathf.Sign(probeOrder[i].x))
                        {
                            vel.x = 0;
                            velocity.x = 0;
                        }
                        if (probeOrder[i].z != 0 && Mathf.Sign(vel.z) == Mathf.Sign(probeOrder[i].z))
                        {
                            vel.z = 0;
                            velocity.z = 0;
                        }
                    }
                }
            }
            // check the rest:
            for (int i = 10; i < probeOrder.Length; i++)
            {
                // Edges and corners only push the entity out and leave velocity unchanged.
                if (World.getBlock(oneBlockLow + probeOrder[i]).getDefinition().solid)
                {
                    Vector3 vp = Physics.pointToVoxel(checkPositions[probeOrder[i].y + 1], oneBlockLow + probeOrder[i]);

                    // set radius (quadratic distance):
                    if (vp.sqrMagnitude < radius * radius)
                    {
                        float vmag = vp.magnitude;
                        if (vmag == 0) vmag = 0.0001f;

                        Vector3 neededMovement = ((radius / (vmag) - 1) * (vp));
                        pos -= neededMovement;
                    }
                }
            }

        }
        // The transform is updated once, after all substeps.
        MainTransform.position = pos;
    }


    /// <summary>
    /// Returns the argument with the smaller absolute value, and f2 on a tie: (-0.3, 0.5) gives
    /// -0.3.
    /// </summary>
    static float absMin(float f1, float f2)
    {
        return (Mathf.Abs(f1) < Mathf.Abs(f2)) ? f1 : f2;
    }

}
