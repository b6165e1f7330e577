/// <summary>
/// Four hex points with N of 1, so they fit a 3x3 grid, given a random starting rotation on
/// construction.
/// </summary>
public class BlockC : BlockInfo
{
    public BlockC()
    {
        N = 1;
        points = new Hex[] {new Hex(0, 1, -1),
            new Hex(-1, 0, 1),
            new Hex(-1, 1, 0),
            new Hex(1, 0, -1)
        };

        RandomRotation();
    }
}
