/*
 * Maps hex cells to points and back for pointy-top hexes of a given size around an origin;
 * PixelToHex undoes HexToPixel, so rounding its result with FractionalHex.HexRound gives the cell.
 */
using UnityEngine;

/// <summary>
/// Holds two 2x2 matrices: f0..f3 take cube coordinates (q, r) to unscaled x and y, and b0..b3 must
/// be their inverse for PixelToHex to undo HexToPixel.
/// </summary>
public struct Orientation
{
    public readonly double f0, f1, f2, f3;
    public readonly double b0, b1, b2, b3;

    public Orientation(double f0, double f1, double f2, double f3, double b0, double b1, double b2, double b3)
    {
        this.f0 = f0;
        this.f1 = f1;
        this.f2 = f2;
        this.f3 = f3;
        this.b0 = b0;
        this.b1 = b1;
        this.b2 = b2;
        this.b3 = b3;
    }
}

public struct Layout
{
    public static readonly Orientation pointy = new Orientation(System.Math.Sqrt(3.0), System.Math.Sqrt(3.0) / 2.0, 0.0, 3.0 / 2.0,
        System.Math.Sqrt(3.0) / 3.0, -1.0 / 3.0, 0.0, 2.0 / 3.0);

    public readonly Orientation orientation;
    public readonly Vector3 size;
    public readonly Vector3 origin;

    public Layout(Orientation orientation, Vector3 size, Vector3 origin)
    {
        this.orientation = orientation;
        this.size = size;
        this.origin = origin;
    }

    /// <summary>
    /// s is never read, since q + r + s = 0 fixes it, and the result's z is always 0; with size (1,
    /// 1) and origin zero, Hex(0, 1, -1) gives x = √3/2 ≈ 0.866 and y = 1.5.
    /// </summary>
    public static Vector3 HexToPixel(Layout layout, Hex h)
    {
        Orientation M = layout.orientation;
        double x = (M.f0 * h.q + M.f1 * h.r) * layout.size.x;
        double y = (M.f2 * h.q + M.f3 * h.r) * layout.size.y;
        return new Vector3((float)x + layout.origin.x, (float)y + layout.origin.y);
    }

    /// <summary>
    /// Removes origin and size first, then applies the inverse matrix and rebuilds s as -q - r: the
    /// point (0.866, 1.5) gives q = 0.5 - 0.5 = 0 and r = 2/3 × 1.5 = 1.
    /// </summary>
    public static FractionalHex PixelToHex(Layout layout, Vector3 p)
    {
        Orientation M = layout.orientation;
        double x = (p.x - layout.origin.x) / layout.size.x;
        double y = (p.y - layout.origin.y) / layout.size.y;
        double q = M.b0 * x + M.b1 * y;
        double r = M.b2 * x + M.b3 * y;
        return new FractionalHex(q, r, -q - r);
    }
}
