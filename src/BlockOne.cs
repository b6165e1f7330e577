/// <summary>
/// Describes a one-cell piece, a single Hex at (0, 0, 0) with N set to 1, then calls
/// RandomRotation.
/// </summary>
public class BlockOne : BlockInfo
{
    public BlockOne()
    {
        N = 1;
        points = new Hex[1];
        points[0] = new Hex(0, 0, 0);

        RandomRotation();
    }
}
