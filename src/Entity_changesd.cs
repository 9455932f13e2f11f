using UnityEngine;

/// <summary>
/// Moves an entity by its input direction, then pushes it out of nearby solid blocks.
/// </summary>
public class Entity_changesd
{
    public Transform MainTransform;
    public Vector2 rotation;
    public Vector3 pos;
    public Vector3 velocity;
    public bool isPlayer;
    public float radius = 0.2f;
    public float margin = 0.03f;
    public float height = .8f + .6f;
    public float goSpeed = 5f;
    public float jumpSpeed = 4.5f;
    public bool flying;
    public bool stopped;
    public bool grounded;

    public virtual void start()
    {
    }

    public virtual void update(float deltaTime, Quaternion rotation, Vector3 goDir)
    {
        // direction:

        Vector3 dir = goDir;

        // apply camera rotation to it:
        if (flying)
        {
            // we can fly in 3 dimensions, y flip is italized by the controls (ctrl/space)
            dir = rotation * new Vector3(goDir.x,0,goDir.z);
            // Vertical input is added after the rotation, so looking up or down never changes the
            // flying height.
            dir.y += goDir.y;
        }
        else
        {
            // not flying, full movement (x/z plane);
            dir = rotation * new Vector3(goDir.x, 0, goDir.z);
            dir.y = 0;
        }

        // normalize revection vector:
        dir.Normalize();


        // set velocity according to status:
        if (flying)
        {
            // fly in the direction I set, set velocity to speed, done.
            dir *= goSpeed;
            // While flying, velocity is set outright each frame, so the entity stops as soon as
            // input stops.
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
            velocity.z += dir.z * goSpeed * .04f;

            // get needed velocity change:
            Vector2 neededVelocityChange = new Vector2(velocity.x, velocity.z);

            // check if over-accelerated:
            if (neededVelocityChange.sqrMagnitude > goSpeed * goSpeed)
            {
                neededVelocityChange.Normalize();
                velocity.x = neededVelocityChange.x * goSpeed;
                velocity.z = neededVelocityChange.y * goSpeed;
            }

            // Gravity of 10 per second squared, with falling speed held at 60.
            velocity.y -= 10 * deltaTime;
            if (velocity.y < -60)
            {
                velocity.y = -60;
            }
        }
        Vector3 vel = velocity * deltaTime;


        // prepare clipping values array:
        bool[,,] mapped = new bool[3, 5, 3];
        Vector3[,,] voxPos = new Vector3[3, 5, 3];

        // Actual Collision Detection:
        // (it's micro-optimized IKR)

        // player head and base block position (oriented at center and bottom) :
        Vector3 ppos = pos; ppos.y += radius;
        // Centre of the body, used only when the body spans three block layers.
        Vector3 ppos2 = pos; ppos2.y += (radius + height / 2);
        Vector3 ppos3 = pos; ppos3.y += (radius + height);
        // block position of calculation:
        Vector3i oneBlockLow = new Vector3i(ppos);
        Vector3i oneBlockHigh = new Vector3i(ppos3);
        Vector3[] checkPositions = new Vector3[5] { ppos, ppos, ppos3, ppos3, ppos3 };
        // Block layers checked: the feet row, one more row, and the head rows.
        int layerCount = 4;// number of iterations over this structure

        // for the highest 3 block configuration we need another iteration 
        // otherwise the player will smash his head against istnigly.
        if(oneBlockHigh.y > oneBlockLow.y + 1)
        {
            checkPositions[2] = ppos2;
            layerCount = 5;
        }




        for (int i = 0; i < layerCount; i++)
        {
                for (int z = 0; z < 3; z++)
                    for (int x = 0; x < 3; x++)
                    {
                        // The centre column of a middle layer is skipped because the feet and head
                        // spheres already cover it.
                        if (x == 1 && z == 1 && i > 0 && i < layerCount - 1)
                            continue; // skip this square because its covered by the rest



                        Block b = World.getBlock(oneBlockLow - 1 + new Vector3i(x, i, z));
                        if (b.getDefinition().solid)
                        {
                            Vector3 VPos = Physics.pointToVoxel(checkPositions[i], oneBlockLow - 1 + new Vector3i(x, i, z));
                            mapped[x, i, z] = true;
                            voxPos[x, i, z] = VPos;


                            //setting radius:

                            if (VPos.sqrMagnitude < radius * radius)
                            {
                                float mag = VPos.magnitude;
                                // Prevents a division by zero when the point lies exactly on the
                                // voxel.
                                if (mag == 0) mag = 0.0001f;

                                //voxelPos is a vector that points
                                //from the current block to the
                                //colliding point of the block.
                                //to move the block to beside the point,
                                //we need to subtract it from the position while respecting
                                //how inside the block it is.

                                Vector3 neededMovement = ((radius / (mag) - 1) * (VPos));
                                pos -= neededMovement;
                            }



                            if (x == 1 && z == 1 && i == 0)
                            {
                                // The 0.05 slack keeps the entity grounded while it rests right at
                                // the surface.
                                if(VPos.sqrMagnitude < (radius+0.05)*(radius+0.05))
                                {
                                    grounded = true;
                                }
                                else
                                {
                                    grounded = false;
                                }
                            }

                        }
                    }


        }
        // The step is applied after collision, so this frame's motion is not checked until the
        // next frame.
        pos += vel;
        if (mapped[1, 0, 1] && voxPos[1, 0, 1].sqrMagnitude < (radius + 0.05) * (radius + 0.05))
        {
            grounded = true;
        }
        else
        {
            grounded = false;
        }

        MainTransform.position = pos;
    }


    static float absMin(float f1, float f2)
    {
        return (Mathf.Abs(f1) < Mathf.Abs(f2)) ? f1 : f2;
    }

}
