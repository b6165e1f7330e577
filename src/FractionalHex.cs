/*
 * Cube-coordinate hexagon math with double components. It interpolates between two Hex cells,
 * rounds a fractional point to the nearest cell, and draws the line of cells between two hexes by
 * sampling N+1 evenly spaced points, where N is their Hex.Distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public struct FractionalHex
{
    public readonly double q;
    public readonly double r;
    public readonly double s;

    public FractionalHex(double q, double r, double s)
    {
        this.q = q;
        this.r = r;
        this.s = s;
    }

    /// <summary>
    /// Rounds each coordinate, then recomputes the one with the largest rounding error from the
    /// other two so that q + r + s stays 0. For example, (0.4, 0.3, -0.7) rounds to (0, 0, -1) with
    /// errors 0.4, 0.3 and 0.3, so q becomes 1, giving (1, 0, -1).
    /// </summary>
    public static Hex HexRound(FractionalHex h)
    {
        int q = (int)System.Math.Round(h.q);
        int r = (int)System.Math.Round(h.r);
        int s = (int)System.Math.Round(h.s);

        double q_diff = System.Math.Abs(q - h.q);
        double r_diff = System.Math.Abs(r - h.r);
        double s_diff = System.Math.Abs(s - h.s);

        // A tie for the largest error falls through to r, then s, so equal errors resolve the same
        // way every time.
        if (q_diff > r_diff && q_diff > s_diff)
        {
            q = -r - s;
        }
        else if (r_diff > s_diff)
        {
            r = -q - s;
        }
        else
        {
            s = -q - r;
        }

        return new Hex(q, r, s);
    }

    public static FractionalHex HexLerp(Hex a, Hex b, double t)
    {
        return new FractionalHex(a.q + (b.q - a.q) * t, a.r + (b.r - a.r) * t, a.s + (b.s - a.s) * t);
    }

    public static List<Hex> HexLinedraw(Hex a, Hex b)
    {
        int N = Hex.Distance(a, b);
        List<Hex> results = new List<Hex>();

        // Max with 1 avoids dividing by zero when a equals b. In that case N is 0 and the loop
        // adds only a.
        double step = 1.0 / Math.Max(N, 1);

        // The inclusive bound yields N+1 cells with both endpoints included. For example, a
        // distance of 3 samples t = 0, 1/3, 2/3 and 1.
        for (int i = 0; i <= N; i++)
        {
            results.Add(HexRound(HexLerp(a, b, step * i)));
        }
        return results;
    }

}
