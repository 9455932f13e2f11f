/*
 * Casts a ray through the unit block grid and reports the first solid block within reach. cast
 * steps from cell to cell across whichever axis boundary the ray meets next. intbound gives the
 * first crossing on each axis, and the per-axis step size reaches the later ones; mod keeps
 * fractions in [0, 1) for negative coordinates. A miss or a zero direction gives a default
 * RayCollision whose hit is false.
 */
using UnityEngine;

public struct RayCollision
{
    public bool hit;
    public Vector3i position;
    public Vector3i faceVector;
    public float distance;
    /// <summary>
    /// Only this constructor sets hit, so a default value means no hit.
    /// </summary>
    public RayCollision(Vector3i position, Vector3i faceVector, float distance)
    {
        this.hit = true;
        this.position = position;
        this.faceVector = faceVector;
        this.distance = distance;
    }
}
public class WorldRay
{
    /// <summary>
    /// radius is given in world units and rescaled, while the returned distance is in multiples of
    /// direction. The starting cell is never tested, because each pass steps before reading a
    /// block. Because the comparisons are strict, ties between tMax values go to the y or z branch.
    /// </summary>
    public static RayCollision cast(Vector3 origin, Vector3 direction, float radius)
    {
        Vector3i cubePosition = (Vector3i)origin;

        Vector3i step = new Vector3i(signum(direction.x), signum(direction.y), signum(direction.z));
        Vector3 tMax = new Vector3(intbound(origin.x, direction.x),
                                            intbound(origin.y, direction.y), intbound(origin.z, direction.z));
        Vector3 tDelta = new Vector3(step.x / direction.x,
                                          step.y / direction.y, step.z / direction.z);

        Vector3i collisionFace = new Vector3i();

        if (direction.x == 0 && direction.y == 0 && direction.z == 0)
        {
            return new RayCollision();
        }
        float magnitude = direction.magnitude;
        radius /= magnitude;
        float lastIntersectionDistance = 0;
        /* Rescale from units of 1 cube-edge to units of 'direction' so we can
         * compare with 't'.
         */

        while (true)
        {

            if (tMax.x < tMax.y)
            {
                if (tMax.x < tMax.z)
                {
                    if (tMax.x > radius) break;
                    /* Update which cube we are now in.
                     */
                    cubePosition.x += step.x;
                    /* Adjust tMaxX to the next X-oriented boundary crossing.
                     */
                    lastIntersectionDistance = tMax.x;
                    tMax.x += tDelta.x;
                    /* Record the normal vector of the cube face we entered.
                     */
                    collisionFace = new Vector3i(-step.x, 0, 0);
                }
                else
                {
                    if (tMax.z > radius) break;
                    cubePosition.z += step.z;
                    lastIntersectionDistance = tMax.z;
                    tMax.z += tDelta.z;
                    collisionFace = new Vector3i(0, 0, -step.z);
                }
            }
            else
            {
                if (tMax.y < tMax.z)
                {
                    if (tMax.y > radius) break;
                    cubePosition.y += step.y;
                    lastIntersectionDistance = tMax.y;
                    tMax.y += tDelta.y;
                    collisionFace = new Vector3i(0, -step.y, 0);
                }
                else
                {
                    if (tMax.z > radius) break;
                    cubePosition.z += step.z;
                    lastIntersectionDistance = tMax.z;
                    tMax.z += tDelta.z;
                    collisionFace = new Vector3i(0, 0, -step.z);
                }
            }

            Block b = World.getBlock(cubePosition);
            if (b.getDefinition().solid)
            {
                return new RayCollision(cubePosition, collisionFace, lastIntersectionDistance);
            }

        }

        // ray casting did not find a solid block

        return new RayCollision();
    }

    /**
     * Find the smallest positive t such that s+t*ds is an integer.
     */
    static float intbound(float s, float ds)
    {
        // Example: s 2.3 with ds 0.5 gives (1 - 0.3) / 0.5 = 1.4. s 2.3 with ds -0.5 mirrors to s
        // -2.3, whose fraction is 0.7, giving 0.6, the time to reach 2.0. With ds 0 the result is
        // positive infinity, so that axis is never chosen.
        if (ds < 0)
        {
            return intbound(-s, -ds);
        }
        else
        {
            s = mod(s, 1);
            // problem is now s+t*ds = 1
            return (1 - s) / ds;
        }
    }
    static int signum(float x)
    {
        return x > 0 ? 1 : (x < 0 ? -1 : 0);
    }
    static float mod(float value, float modulus)
    {
        // Adding modulus and taking % again maps negative values into range; example: mod(-2.3, 1)
        // gives -0.3 + 1 = 0.7.
        return (value % modulus + modulus) % modulus;
    }
}
