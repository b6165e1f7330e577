/*
 * Builds a hexagonal block from a BlockInfo point list, creating one tile child per point and
 * filing it in hexMatrix, a (2N+1)-square grid addressed through Utilities. Building also measures
 * the tiles' real bounding box, moves the RectTransform pivot to its centre, adds an invisible
 * centre tile whose position getCenter reports, and sizes the collider to at least an N of 1
 * block. Rotation turns the BlockInfo points and re-files the same tile objects under the new
 * points, so blockInfo and hexMatrix must always change together. Skin, scoring, hint and
 * drag-order helpers mirror the square block.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlockHex : MonoBehaviour
{
    public Color color;
    public int[,] renderMatrix;

    /// <summary>
    /// Tile per hex point, read and written only through Utilities.Get/SetHexMatrixValue with
    /// blockInfo.N.
    /// </summary>
    public GameObject[,] hexMatrix;
    public float blockWidth;
    public float blockHeight;

    /// <summary>
    /// Extent of the placed tiles, unlike blockWidth and blockHeight, which cover the whole (2N+1)
    /// grid.
    /// </summary>
    public float realBlockWidth;
    public float realBlockHeight;

    public Vector3 posInBlockList;

    public GameObject tilePrefab;
    private Layout hexLayout;
    public GameObject testTile;
    /// <summary>
    /// Invisible child created by RandomBlock; getCenter fails until it exists.
    /// </summary>
    private GameObject tileCenter;

    /// <summary>
    /// Its points decide where tiles are filed; it is replaced in RandomBlock.
    /// </summary>
    public BlockInfo blockInfo = new BlockInfo();

    public int shapeIndex;

    #region Rotate Hex Data

    /// <summary>
    /// Steps by 60, cycling 0 through 300.
    /// </summary>
    private int rotateDegree = 0;

    #endregion

    #region Rotate Button object

    public Button rotateButtonPrefab;
    public Button rotateButton;
    public UnityEngine.Events.UnityAction rotateButtonAction;

    #endregion

    public Vector2 getMatrixSize()
    {
        return new Vector2(0, 0);
    }

    void Start()
    {
    }

    /// <summary>
    /// A non-null info is used directly, not copied, so later shapeIndex writes and rotations
    /// change the caller's object as well.
    /// </summary>
    public void RandomBlock(bool isSmall, BlockInfo info)
    {
        if (info != null)
        {
            blockInfo = info;
        }
        else
        {
            blockInfo = HexBlockRandomData.GetRandomBlockInfo(isSmall);
        }


        shapeIndex = blockInfo.shapeIndex;
        int N = blockInfo.N;


        // Each side is 2N+1 cells, e.g. N=1 gives 3x3 and N=2 gives 5x5.
        hexMatrix = new GameObject[2 * N + 1, 2 * N + 1];

        float size = BoardHex.tileHeight / 2.3f;
        hexLayout = new Layout(Layout.pointy, new Vector3(size, size), new Vector3(0, 0));

        // For a pointy hex of height y the width is y·√3/2, and rows overlap by a quarter, so 2N+1
        // rows take (2N+1)·0.75y + 0.25y; e.g. N=1, y=1 gives height 2.5 and width about 2.6.
        float y = BoardHex.tileHeight;
        float x = (y) * Mathf.Sqrt(3) / 2;
        blockHeight = (2 * N + 1) * y * 0.75f + y * 0.25f;
        blockWidth = (2 * N + 1) * x;

        // Bounds start inverted so the first tile sets them.
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        float minX = float.MaxValue;
        float minY = float.MaxValue;


        Hex[] hexInfo = blockInfo.points;
        // A new block's shapeIndex is replaced through ref (a restored one keeps its own); it is
        // written back so blockInfo and the tiles agree.
        Sprite tileSprite = info != null ? GlobalServices.shareInstance.getSpriteBlock(shapeIndex) : GlobalServices.shareInstance.getSpriteBlock(ref shapeIndex);
        blockInfo.shapeIndex = shapeIndex;
        foreach (Hex hexItemPosition in hexInfo)
        {
            Vector3 hexPosCenter = Layout.HexToPixel(hexLayout, hexItemPosition);
            GameObject TileBlock = Instantiate(tilePrefab, hexPosCenter, gameObject.transform.rotation);
            TileBlock.name = "Block Tile " + hexItemPosition.q + "\t" + hexItemPosition.r + "\t" + hexItemPosition.s;
            ThemeModeController.GetTileObject(TileBlock, shapeIndex);
            TileBlock.GetComponent<TileHex>().shapeIndex = shapeIndex;
            TileBlock.transform.parent = gameObject.transform;
            TileBlock.transform.localScale = Vector3.one * BoardHex.tileScale;
            Utilities.SetHexMatrixValue(hexMatrix, N, hexItemPosition, TileBlock);
            // a and b span a tile-sized box around this tile's centre and grow the overall bounds.
            Vector3 a = new Vector3(hexPosCenter.x - x / 2f, hexPosCenter.y - y / 2f);
            Vector3 b = new Vector3(hexPosCenter.x + x / 2f, hexPosCenter.y + y / 2f);

            if (a.x < minX)
            {
                minX = a.x;
            }
            if (a.y < minY)
            {
                minY = a.y;
            }

            if (b.x > maxX)
            {
                maxX = b.x;
            }
            if (b.y > maxY)
            {
                maxY = b.y;
            }

            TileBlock.GetComponent<SpriteRenderer>().sprite = tileSprite;
        }

        // Centre of the tiles' actual bounds, which differs from the grid origin when the shape is
        // lopsided.
        float realCenterX = minX + Mathf.Abs(minX - maxX) / 2;
        float realCenterY = minY + Mathf.Abs(minY - maxY) / 2;

        realBlockWidth = Mathf.Abs(maxX - minX);
        realBlockHeight = Mathf.Abs(maxY - minY);

        // Transparent tile at sorting order 99 whose position getCenter returns; Color.clear keeps
        // it invisible.
        GameObject center = Instantiate(tilePrefab, Vector3.zero, gameObject.transform.rotation);
        center.GetComponent<SpriteRenderer>().sortingOrder = 99;
        ThemeModeController.GetTileObject(center, 0);
        center.transform.parent = gameObject.transform;
        center.GetComponent<SpriteRenderer>().color = Color.clear;
        center.transform.localScale = Vector3.one * BoardHex.tileScale;
        tileCenter = center;

        // Pivot as a 0 to 1 fraction of the full grid box, e.g. realCenterX 0.5 with blockWidth
        // 2.6 gives (0.5 + 1.3) / 2.6 ≈ 0.69.
        float pivotX = (realCenterX - (-blockWidth / 2)) / blockWidth;
        float pivotY = (realCenterY - (-blockHeight / 2)) / blockHeight;

        RectTransform rectTransform = GetComponent<RectTransform>();
        // The rect is set to the full grid size around its current centre before the pivot moves
        // to the tiles' centre.
        rectTransform.offsetMin = new Vector2(rectTransform.rect.center.x - blockWidth / 2, rectTransform.rect.center.y - blockHeight / 2);
        rectTransform.offsetMax = new Vector2(rectTransform.rect.center.x + blockWidth / 2, rectTransform.rect.center.y + blockHeight / 2);
        rectTransform.pivot = new Vector2(pivotX, pivotY);

        // The collider minimum uses a fixed N of 1, so every block gets at least a three-row-sized
        // touch area; larger blocks use their real extent.
        int N_ = 1;

        float tmpBlockHeight = (2 * N_ + 1) * y * 0.75f + y * 0.25f;
        float tmpBlockWidth = (2 * N_ + 1) * x;


        GetComponent<BoxCollider>().size = new Vector3(Mathf.Max(realBlockWidth, tmpBlockWidth), Mathf.Max(realBlockHeight, tmpBlockHeight), 0);
    }

    /// <summary>
    /// Advances 60 degrees: tiles are collected in point order and their slots cleared, the points
    /// are rotated, then tiles are stored back in the same order so tile k stays tied to point k.
    /// Tile transforms are not moved here; the new angle is returned to the caller.
    /// </summary>
    public int RotateBy60()
    {
        rotateDegree += 60;
        if (rotateDegree == 360)
            rotateDegree = 0;

        // Clearing every old slot before refilling stops a stale tile remaining where no rotated
        // point lands.
        System.Collections.ArrayList listTile = new System.Collections.ArrayList();
        Hex[] points = blockInfo.points;
        foreach (Hex p in points)
        {
            listTile.Add(Utilities.GetHexMatrixValue(hexMatrix, blockInfo.N, p));
            Utilities.SetHexMatrixValue(hexMatrix, blockInfo.N, p, null);
        }

        blockInfo.Rotate60();

        int i = 0;
        foreach (Hex p in blockInfo.points)
        {
            GameObject tile = (GameObject)listTile[i];
            Utilities.SetHexMatrixValue(hexMatrix, blockInfo.N, p, tile);
            i++;

        }

        return rotateDegree;
    }

    /// <summary>
    /// World position of the hidden centre tile; RandomBlock must have run first.
    /// </summary>
    public Vector3 getCenter()
    {
        return tileCenter.transform.position;
    }

    /// <summary>
    /// One point per tile, so the score is the tile count.
    /// </summary>
    public int getPointScrored()
    {

        return blockInfo.points.Length;
    }

    public void UpdateSkin()
    {
        Hex[] points = blockInfo.points;
        foreach (Hex p in points)
        {

            GameObject tile = Utilities.GetHexMatrixValue(hexMatrix, blockInfo.N, p);
            if (tile)
            {
                int shapeIdx = tile.GetComponent<TileHex>().shapeIndex;
                ThemeModeController.GetTileObject(tile, shapeIdx);
            }
        }
    }

    public void RunHintAnimation(Vector3 blockHintScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", blockHintScale * 1.2f, "delay", 0.2f, "time", 0.3f, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.easeInOutBack));
    }

    public void StopRunHintAnimation(Vector3 blockHintScale)
    {
        iTween.Stop(gameObject);
        gameObject.transform.localScale = blockHintScale;
    }

    public void SetChildDragState()
    {
        foreach (Transform child in transform){
            child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 99;
        }
    }

    public void SetChildNormalState()
    {
        foreach (Transform child in transform){
            child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
        }
    }
    /// <summary>
    /// Same formula as the square block, using the full grid width and height rather than the real
    /// extent.
    /// </summary>
    public Rect getTopLeftTileRect()
    {
        return new Rect(transform.position.x - blockWidth / 2, transform.position.y + blockHeight / 2 - BoardHex.tileHeight, BoardHex.tileWidth, BoardHex.tileHeight);
    }

    void Update()
    {
    }
}
