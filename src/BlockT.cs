/// <summary>
/// Four hex points, the origin and three arms a third of a turn apart, with N of 1 for a 3x3 grid,
/// given a random starting rotation on construction.
/// </summary>
public class BlockT : BlockInfo
{
    public BlockT()
    {
        N = 1;
        points = new Hex[] {
            new Hex(0, 0, 0),
            new Hex(1, 0, -1),
            new Hex(-1, 1, 0),
            new Hex(0, -1, 1)
        };

        RandomRotation();
    }
}
