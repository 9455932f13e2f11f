/*
 * A small pseudo-random generator that runs the xorshift128 step on four static words shared by
 * every caller. The seed overloads overwrite all four words from a position or a number and
 * advance once. A given seed therefore always replays the same sequence, and a seed call by one
 * caller restarts the sequence for all others.
 */
using UnityEngine;

public class TinyNoiseGen
{
    public static uint x = 2085274647;
    public static uint y = 4289749124;
    public static uint z = 298309523;
    public static uint w = 1234615293;
    public static void seed(Vector3i v)
    {
        v.toUnsigned();
        x = (uint)v.x;
        y = (uint)v.y;
        z = (uint)v.z;
        w = (uint)v.x;
        get();
    }
    public static void seed(Vector2i v)
    {
        v.toUnsigned();
        x = (uint)v.x;
        y = (uint)v.y;
        z = (uint)v.x;
        w = (uint)v.y;
        get();
    }
    public static void seed(int _x, int _y, int _z)
    {
        x = (uint)(_x + 12452);
        y = (uint)(_y + 2523);
        z = (uint)(_z + 5252);
        w = (uint)(_x + 3564);
        get();
    }
    public static void seed(float _x)
    {
        x = (uint)(_x * 2392045f);
        y = (uint)(_x * 3456475f);
        z = (uint)(_x * 8985575f);
        w = (uint)(_x * 5322035f);
        get();
    }
    public static float get()
    {
        uint t = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        w ^= w >> 19 ^ t ^ (t >> 8);
        // The top 24 bits of w over 2^24 give the unit range [0, 1), which a float holds exactly.
        return (w >> 8) / 16777216f;
    }
    /// <summary>
    /// Takes the same step as get() and scales the unit value to [min, max).
    /// </summary>
    public static float get(float min, float max)
    {
        uint t = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        w ^= w >> 19 ^ t ^ (t >> 8);
        return (w >> 8) / 16777216f*(max-min)+min;
    }
    /// <summary>
    /// Truncation gives 0 to max-1 for a positive max, so get(16) returns 0 to 15.
    /// </summary>
    public static int get(int max)
    {
        return (int)(get() * max);
    }
    public static Vector2i getV2i(int max)
    {
        return new Vector2i(get(max), get(max));
    }
}
