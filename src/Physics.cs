using System.Collections.Generic;
using UnityEngine;

public class Physics
{
    public static List<Entity> entities = new List<Entity>();

    public static float pointDistance(Vector3 p1, Vector3 p2)
    {
        Vector3 d = p1 - p2;
        return d.magnitude;
    }

    /// <summary>
    /// Returns the offset from point to the nearest face of the unit voxel at voxel, or zero when
    /// the point lies inside it.
    /// </summary>
    public static Vector3 pointToVoxel(Vector3 point, Vector3i voxel)
    {
        //If they are the same, point is inside voxel
        if (new Vector3i(point) == voxel)
        {
            return new Vector3(0.0f, 0.0f, 0.0f);
        }

        bool bx = false;
        bool by = false;
        bool bz = false;

        // An axis is flagged when the point lies within the voxel's span on it, edges included;
        // that axis then needs no offset.
        if (point.x >= voxel.x && point.x <= voxel.x + 1)
        {
            bx = true;
        }
        if (point.y >= voxel.y && point.y <= voxel.y + 1)
        {
            by = true;
        }
        if (point.z >= voxel.z && point.z <= voxel.z + 1)
        {
            bz = true;
        }

        Vector3 shortest;
        shortest = new Vector3();

        //Make sure y's equal correctly
        if (point.y > voxel.y + 1)
        {
            shortest.y = voxel.y + 1 - point.y;
        }
        else
        {
            shortest.y = voxel.y - point.y;
        }

        //Let's set the shortest vector, but give us one with less changes
        if (point.z > voxel.z + 1)
        {
            shortest.z = voxel.z + 1 - point.z;
        }
        else
        {
            shortest.z = voxel.z - point.z;
        }

        if (point.x > voxel.x + 1)
        {
            shortest.x = voxel.x + 1 - point.x;
        }
        else
        {
            shortest.x = voxel.x - point.x;
        }


        // When two axes are inside, only the third keeps its offset; a point that overlaps on all
        // three axes lies on the voxel's surface and gets zero.
        if (bx)
        {
            if (by)
            {
                shortest.x = 0; shortest.y = 0;
                if (bz) shortest.z = 0;
                return shortest;
            }
        }

        if (bz)
        {
            if (by)
            {
                shortest.z = 0; shortest.y = 0;
                return shortest;
            }
        }
        if (bz)
        {
            if (bx)
            {
                shortest.x = 0; shortest.z = 0;
                return shortest;
            }    
        }

        if (bx)
        {
            shortest.x = 0;
            return shortest;
        }
        if (by)
        {
            shortest.y = 0;
            return shortest;
        }
        if (bz)
        {
            shortest.z = 0;
            return shortest;
        }

        // No axis overlaps: the offset goes to the nearest corner.
        return shortest;
    }
}
