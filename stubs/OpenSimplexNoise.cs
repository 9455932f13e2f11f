// Stand-in for the OpenSimplexNoise class the world generator calls: a seeded, smooth 2D gradient
// noise of this project's own, with values in [-1, 1]. The same seed gives the same values.
using System;

public class OpenSimplexNoise
{
    const double Diagonal = 0.70710678118654752;
    static readonly double[] gradX = { 1, -1, 0, 0, Diagonal, -Diagonal, Diagonal, -Diagonal };
    static readonly double[] gradY = { 0, 0, 1, -1, Diagonal, Diagonal, -Diagonal, -Diagonal };
    readonly int[] perm = new int[512];

    public OpenSimplexNoise(long seed)
    {
        int[] source = new int[256];
        for (int i = 0; i < 256; i++) source[i] = i;
        for (int i = 255; i >= 0; i--)
        {
            seed = seed * 6364136223846793005L + 1442695040888963407L;
            int r = (int)(((seed >> 33) % (i + 1) + (i + 1)) % (i + 1));
            perm[i] = perm[i + 256] = source[r];
            source[r] = source[i];
        }
    }

    double corner(int cx, int cy, double dx, double dy)
    {
        int g = perm[perm[cx & 255] + (cy & 255)] & 7;
        return gradX[g] * dx + gradY[g] * dy;
    }

    static double fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }

    /// <summary>
    /// Gradient noise at (x, y), continuous and within [-1, 1].
    /// </summary>
    public double Evaluate(double x, double y)
    {
        int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
        double fx = x - x0, fy = y - y0, u = fade(fx), v = fade(fy);
        double bottom = corner(x0, y0, fx, fy) + u * (corner(x0 + 1, y0, fx - 1, fy) - corner(x0, y0, fx, fy));
        double top = corner(x0, y0 + 1, fx, fy - 1) + u * (corner(x0 + 1, y0 + 1, fx - 1, fy - 1) - corner(x0, y0 + 1, fx, fy - 1));
        return Math.Max(-1, Math.Min(1, (bottom + v * (top - bottom)) / Diagonal));
    }

    public double Evaluate0_1(double x, double y)
    {
        return (Evaluate(x, y) + 1) / 2;
    }
}
