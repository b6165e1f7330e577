/*
 * Builds a square-grid block from an int shape matrix, creating a tile child for each filled cell
 * and keeping matrix (tile objects) and renderMatrix (shape values) the same size and orientation.
 * Rotation turns both arrays together with one index mapping, and the box collider is resized
 * after building and after rotating so small blocks keep a large touch area. The remaining methods
 * reskin tiles, count tiles for scoring, run or stop a pulsing hint, and lift tiles above other
 * sprites while the block is dragged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour {


    public Color color;
    public int shapeIndex;
    /// <summary>
    /// Shape values indexed [column, row]; must stay the same dimensions and orientation as matrix.
    /// </summary>
    public int[,] renderMatrix;

    /// <summary>
    /// Tile objects per cell, null where the shape value is below 1; those nulls are what scoring
    /// and CheckBlockCanRotate test.
    /// </summary>
    public GameObject[,] matrix;
    public float blockWidth;
    public float blockHeight;

    public Vector3 posInBlockList;
    #region Rotate Button object
    public Button rotateButtonPrefab;
    public Button rotateButton;
    public UnityEngine.Events.UnityAction rotateButtonAction;
    #endregion

    public GameObject tilePrefab;
    /// <summary>
    /// Cumulative rotation, cycling 0, 90, 180, 270.
    /// </summary>
    public int rotateDegree = 0;

    /// <summary>
    /// Column and row counts, e.g. a 3x2 shape gives (3, 2).
    /// </summary>
    public Vector2 getMatrixSize()
    {
        return new Vector2(matrix.GetLength(0), matrix.GetLength(1));
    }

    void Start()
    {
    }

    /// <summary>
    /// Uses the given shape and index when shapeMatrix is non-null; otherwise a random shape is
    /// drawn and its index written to shapeIndex, ignoring shapeIdx.
    /// </summary>
    public void RandomBlock(bool isSmall, int[,] shapeMatrix, int shapeIdx)
    {
        int[,] shapeData = null;
        if (shapeMatrix != null)
        {
            shapeIndex = shapeIdx;
            shapeData = shapeMatrix;
        }
        else
        {
            shapeData = BlockRandomData.getRandomShapeData(isSmall, out shapeIndex);
        }


        renderMatrix = shapeData;

        matrix = new GameObject[shapeData.GetLength(0), shapeData.GetLength(1)];
        // Footprint in world units; tiles are laid out centred on the block's own origin.
        blockWidth = matrix.GetLength(0) * Board.tileWidth;
        blockHeight = matrix.GetLength(1) * Board.tileHeight;

        // Tile centres start half a tile in from the top-left corner and step right with i and
        // down with j, e.g. with 3 columns cell 0 sits at -1.5 + 0.5 = -1 tile width.
        float startPosX = -blockWidth / 2;
        float startPosY = blockHeight / 2;

        // shapeIndex is passed by ref and can be replaced here, so every tile below records the
        // index as it stands after this call.
        Sprite tileSprite = GlobalServices.shareInstance.getSpriteBlock(ref shapeIndex);

        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                // Only cells with value 1 or more get a tile.
                if (shapeData[i, j] >= 1)
                {
                    Vector3 tilePos = new Vector3(startPosX + Board.tileWidth / 2 + Board.tileWidth * i, startPosY - Board.tileHeight / 2 - Board.tileWidth * j);
                    GameObject tile = Instantiate(tilePrefab, tilePos, gameObject.transform.rotation);
                    ThemeModeController.GetTileObject(tile, shapeIndex);
                    tile.name = "Block Tile " + i + " - " + j;
                    // Instantiate placed the tile at tilePos in world space; after parenting,
                    // localPosition is set again so tilePos is relative to the block.
                    tile.transform.SetParent(transform);
                    tile.transform.localPosition = tilePos;
                    tile.transform.localScale = Vector3.one * Board.tileScale;
                    tile.GetComponent<Tile>().shapeIndex = shapeIndex;
                    tile.GetComponent<SpriteRenderer>().sprite = tileSprite;
                    matrix[i, j] = tile;
                }

            }
        }

        // Each side of the collider is at least five tiles, e.g. a 2x1 block still gets a 5x5-tile
        // touch area, while larger shapes use their own size.
        GetComponent<BoxCollider>().size = new Vector3(Mathf.Max(blockWidth, Board.tileWidth * 5), Mathf.Max(blockHeight, Board.tileWidth * 5), 0);
    }

    /// <summary>
    /// Returns a new N x M array where [i, j] comes from [j, N-1-i], e.g. a 2x3 input gives a 3x2
    /// output whose [0,0] is input [0,2]; the input is left unchanged.
    /// </summary>
    public static GameObject[,] GetRotateBy90Matrix(GameObject[,] currentMatrix)
    {
        int M = currentMatrix.GetLength(0);
        int N = currentMatrix.GetLength(1);

        GameObject[,] tmpMatrix = new GameObject[N, M];

        for (int i = 0; i < tmpMatrix.GetLength(0); i++)
        {
            for (int j = 0; j < tmpMatrix.GetLength(1); j++)
            {
                tmpMatrix[i, j] = currentMatrix[j, N - 1 - i];
            }
        }
        return tmpMatrix;
    }

    /// <summary>
    /// Applies the same mapping as GetRotateBy90Matrix to both matrix and renderMatrix so tiles and
    /// shape values stay in step; tile transforms are not touched here.
    /// </summary>
    public int RotateBy90()
    {

        rotateDegree += 90;
        if (rotateDegree == 360)
            rotateDegree = 0;
        int M = matrix.GetLength(0);
        int N = matrix.GetLength(1);

        GameObject[,] tmpMatrix = new GameObject[N, M];
        int[,] normalMatrix = new int[N, M];

        // Width and height follow the swapped dimensions so the collider below matches the rotated
        // footprint.
        blockWidth = tmpMatrix.GetLength(0) * Board.tileWidth;
        blockHeight = tmpMatrix.GetLength(1) * Board.tileHeight;

        for (int i = 0; i < tmpMatrix.GetLength(0); i++)
        {
            for (int j = 0; j < tmpMatrix.GetLength(1); j++)
            {
                tmpMatrix[i, j] = matrix[j, N - 1 - i];
                normalMatrix[i, j] = renderMatrix[j, N - 1 - i];
            }
        }
        matrix = tmpMatrix;
        renderMatrix = normalMatrix;
        GetComponent<BoxCollider>().size = new Vector3(Mathf.Max(blockWidth, Board.tileWidth * 5), Mathf.Max(blockHeight, Board.tileWidth * 5), 0);
        // Returns the new cumulative angle, 0 to 270.
        return rotateDegree;
    }

    /// <summary>
    /// Counts non-null tiles, so the score equals the tile count; Unity's object-to-bool test also
    /// treats destroyed tiles as absent.
    /// </summary>
    public int getPointScrored()
    {
        int point = 0;
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                if (matrix[i, j])
                {
                    point++;
                }
            }
        }
        return point;
    }

    /// <summary>
    /// Reapplies the current theme to each tile using the shapeIndex stored on its Tile component.
    /// </summary>
    public void UpdateSkin()
    {
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                GameObject tile = matrix[i, j];
                if (tile)
                {
                    Tile tileComponent = tile.GetComponent<Tile>();
                    ThemeModeController.GetTileObject(tile, tileComponent.shapeIndex);
                }
            }
        }
    }

    /// <summary>
    /// Scales toward 1.2 times blockHintScale and back in an endless ping-pong until
    /// StopRunHintAnimation is called.
    /// </summary>
    public void RunHintAnimation(Vector3 blockHintScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", blockHintScale * 1.2f, "delay", 0.2f, "time", 0.3f, "loopType", iTween.LoopType.pingPong, "easeType", iTween.EaseType.easeInOutBack));
    }

    /// <summary>
    /// Stops every tween on this object and restores the given scale, so pass the same scale that
    /// started the hint.
    /// </summary>
    public void StopRunHintAnimation(Vector3 blockHintScale)
    {
        iTween.Stop(gameObject);
        gameObject.transform.localScale = blockHintScale;
    }

    /// <summary>
    /// World rect of the top-left cell, derived from the block centre and current width and height;
    /// it relies on tiles being centred on the transform as RandomBlock lays them out.
    /// </summary>
    public Rect getTopLeftTileRect()
    {
        return new Rect(transform.position.x - blockWidth / 2, transform.position.y + blockHeight / 2 - Board.tileHeight, Board.tileWidth, Board.tileHeight);
    }

    /// <summary>
    /// Sorting order 99 draws dragged tiles above order-0 sprites; every child needs a
    /// SpriteRenderer or this throws.
    /// </summary>
    public void SetChildDragState()
    {
        foreach (Transform child in transform){
            child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 99;
        }
    }

    /// <summary>
    /// Returns children to sorting order 0 after a drag.
    /// </summary>
    public void SetChildNormalState()
    {
        foreach (Transform child in transform){
            child.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
        }
    }

    void Update ()
    {
	}

    /// <summary>
    /// Returns false only for a square matrix with every cell filled, e.g. a full 2x2; any
    /// non-square matrix or square with an empty cell reports true.
    /// </summary>
    public bool CheckBlockCanRotate()
    {
        if (matrix.GetLength(0) != matrix.GetLength(1))
            return true;
            
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                if (matrix[i, j] == null)
                    return true;
            }
        }

        return false;
    }
}
