/// <summary>
/// Four hex points including the origin, with N of 1 for a 3x3 grid, given a random starting
/// rotation on construction.
/// </summary>
public class BlockL : BlockInfo
{
    public BlockL()
    {
        N = 1;

        points = new Hex[] {new Hex(0, 0, 0),
            new Hex(0, 1, -1),
            new Hex(-1, 1, 0),
            new Hex(0, -1, 1)

        };

        RandomRotation();
    }
}
