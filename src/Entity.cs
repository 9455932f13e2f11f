using UnityEngine;

/// <summary>
/// Same movement as the other entity class, but with acceleration integration and collision checked
/// in substeps.
/// </summary>
public class Entity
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


        Vector3 acceleration = Vector3.zero;
        // set velocity according to status:
        if (flying)
        {
            // fly in the direction I set, set velocity to speed, done.
            dir *= goSpeed;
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
            // add the acceleration to velocity:
            acceleration.x += dir.x * goSpeed * 0.05f/deltaTime;
            acceleration.z += dir.z * goSpeed * 0.05f/deltaTime;
            acceleration.y -= 12f;
        }

        // Position uses p = v*t + a*t^2/2, computed before velocity takes the acceleration.
        Vector3 vel = 0.5f*acceleration*deltaTime*deltaTime + velocity * deltaTime;
        velocity += acceleration * deltaTime;

        // make sure the velocity doesn't exceed a treshold:

        Vector2 velocityFlat = new Vector2(velocity.x, velocity.z);
        // Caps horizontal speed to goSpeed in every mode; vertical speed has no cap here.
        if (velocityFlat.sqrMagnitude > goSpeed * goSpeed)
        {
            velocityFlat.Normalize();
            velocity.x = velocityFlat.x * goSpeed;
            velocity.z = velocityFlat.y * goSpeed;
        }

        // subdivide the movement vector so we don't go into a block:
        float mag = vel.magnitude;
        int subdivisions = 1;
        if (mag > 0.05f)
        {
            // A move of 0.1 becomes 5 steps of 0.02, so a fast entity cannot skip through a block
            // between checks.
            subdivisions = (int)(mag / 0.02f);
            vel /= subdivisions;
        }

        // prepare clipping values array:
        bool[,,] mapped = new bool[3, 5, 3];
        Vector3[,,] voxPos = new Vector3[3, 5, 3];


        // iterative subdivided collision resolution:
        for (int sub = 0; sub < subdivisions; sub++)
        {
            // Each substep checks the blocks around its own position afresh.
            System.Array.Clear(mapped, 0, mapped.Length);
            pos += vel;
            Vector3 ppos = pos;
            ppos.y += radius;
            Vector3 ppos2 = pos;
            ppos2.y += (radius + height / 2);
            Vector3 ppos3 = pos;
            ppos3.y += (radius + height);
            // block position of calculation:
            Vector3i oneBlockLow = new Vector3i(ppos);
            Vector3i oneBlockHigh = new Vector3i(ppos3);
            Vector3[] checkPositions = new Vector3[5] { ppos, ppos, ppos3, ppos3, ppos3 };
            int layerCount = 4;// number of iterations over this structure

            // for the highest 3 block configuration we need another iteration 
            // otherwise the player will smash his head against istnigly.
            if (oneBlockHigh.y > oneBlockLow.y + 1)
            {
                checkPositions[2] = ppos2;
                layerCount = 5;
            }
            for (int i = 0; i < layerCount; i++)
            {
                    for (int z = 0; z < 3; z++)
                        for (int x = 0; x < 3; x++)
                        {
                            if (x == 1 && z == 1 && i > 0 && i < layerCount - 1) continue; // skip this square because its covered by the rest
                            Block b = World.getBlock(oneBlockLow - 1 + new Vector3i(x, i, z));
                            if (b.getDefinition().solid)
                            {
                                mapped[x, i, z] = true;
                                voxPos[x, i, z] = Physics.pointToVoxel(checkPositions[i], oneBlockLow - 1 + new Vector3i(x, i, z));

                                // set radius (quadratic distance):
                                if (voxPos[x, i, z].sqrMagnitude < radius * radius)
                                {
                                    Vector3 vp = voxPos[x, i, z];
                                    float mag2 = vp.magnitude;
                                    if (mag2 == 0) mag2 = 0.0001f;

                                    //voxelPos is a vector that points
                                    //from the current block to the
                                    //colliding point of the block.
                                    //to move the block to beside the point,
                                    //we need to subtract it from the position while respecting
                                    //how inside the block it is.

                                    Vector3 neededMovement = ((radius / (mag2) - 1) * (vp));//not exact but works pretty nice

                                    pos -= neededMovement; // it's done!

                                    if (!flying)
                                    {
                                        // Only the top layer's centre block (above the head) stops
                                        // upward motion.
                                        if (x == 1 && z == 1 && i == layerCount - 1 && velocity.y > 0)
                                        {
                                        	// stop from bumping head
                                            vel.y = 0;
                                            velocity.y = 0;
                                        }
                                    }
                                }
                            }
                        }


            }
            if (mapped[1, 0, 1] && voxPos[1, 0, 1].sqrMagnitude < (radius + 0.05) * (radius + 0.05))
            {
                grounded = true;
            }
            else
            {
                grounded = false;
            }

        }
        MainTransform.position = pos;
    }


    static float absMin(float f1, float f2)
    {
        return (Mathf.Abs(f1) < Mathf.Abs(f2)) ? f1 : f2;
    }

}
