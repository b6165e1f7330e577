/// <summary>
/// Four hex points sharing the same third coordinate, with N of 2 so they fit a 5x5 grid, given a
/// random starting rotation on construction.
/// </summary>
public class BlockI : BlockInfo
{
    public BlockI()
    {
        N = 2;
        points = new Hex[] {
            new Hex(1, -2, 1),
            new Hex(0, -1, 1),
            new Hex(-1, 0, 1),
            new Hex(-2, 1, 1)

        };

        RandomRotation();
    }
}
