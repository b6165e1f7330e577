/*
 * A cell of the hex board in cube coordinates, q + r + s = 0; Add moves by another hex used as an
 * offset, and Distance counts the steps between two cells.
 */
using System;

[Serializable]
public struct Hex
{
    public readonly int q;
    public readonly int r;
    public readonly int s;

    public Hex(int q, int r, int s)
    {
        this.q = q;
        this.r = r;
        this.s = s;
    }

    public static Hex Add(Hex a, Hex b)
    {
        return new Hex(a.q + b.q, a.r + b.r, a.s + b.s);
    }

    public static int Distance(Hex a, Hex b)
    {
        return (Math.Abs(a.q - b.q) + Math.Abs(a.r - b.r) + Math.Abs(a.s - b.s)) / 2;
    }
}
