/*
 * Runs a 5 by 5 tutorial board where a dragged block may land only on the middle row, or the
 * middle column when checkRow is false. GetTopLeftIndexOfBlock turns a block's world position into
 * a board index, and that index is tested cell by cell against matrixFill. SetSelectedBlock then
 * stores the block's tiles in matrixFill and snaps them onto the grid with GetPosition. IsCleared
 * reports when the middle line is full, and ClearBoard then shrinks the placed tiles. matrixFill
 * is created in Start, so these calls need Start to have run first.
 */
using UnityEngine;

public class TutorialBoard : MonoBehaviour
{
	/// <summary>
	/// World distance between neighbouring cell centres, shared by GetPosition and
	/// GetTopLeftIndexOfBlock.
	/// </summary>
	public static float tileSize = 0.648f;

	/// <summary>
	/// Indexed [row, column]; a null entry means the cell is empty.
	/// </summary>
	public GameObject[,] matrixFill;

	public GameObject border;
	public GameObject topLeftBgrTile;

	private int matrixWidth = 5;
	private int matrixHeight = 5;

	public bool checkRow = true;
	/// <summary>
	/// Row or column index that a block's top-left tile must land on; 2 is the centre of 5.
	/// </summary>
	private int midIndex = 2;

	// Start is called before the first frame update
	void Start()
	{
		matrixFill = new GameObject[matrixWidth, matrixHeight];
	}

	// Update is called once per frame
	void Update()
	{

	}

	public bool CheckTileIsEmpty(int i, int j)
	{
		// Cells off the board count as not empty, so a block hanging over an edge fails the fit
		// test.
		if (i >= 0 && i < matrixFill.GetLength(0) && j >= 0 && j < matrixFill.GetLength(1))
		{
			GameObject tile = matrixFill[i, j];

			return tile == null ? true : false;
		}
		return false;
	}

	public bool CheckBlockIsValid(GameObject block, bool highlight = false)
	{
		return CheckBlockCanFillInBoard(block);
	}

	/// <summary>
	/// This method return bool value to compare current block can be filled in main matrix or not
	/// </summary>
	public bool CheckBlockCanFillInBoard(GameObject block)
	{
		if (block == null) return false;

		Vector2 topLeftIndex = GetTopLeftIndexOfBlock(block);

		return CheckBlockCanFillInBoardWithIndex(block, topLeftIndex);
	}

	public bool CheckBlockCanFillInBoardWithIndex(GameObject block, Vector2 topLeftIndex)
	{
		if (block == null) return false;

		TutorialBlock blockInfo = block.GetComponent<TutorialBlock>();

		return CheckBlockCanFillInBoardWithIndex(blockInfo.matrix, topLeftIndex);
	}

	public bool CheckBlockCanFillInBoardWithIndex(GameObject[,] blockMatrix, Vector2 topLeftIndex)
	{
		if (checkRow)
		{
			if (topLeftIndex.x != midIndex)
			{
				return false;
			}
		}
		else
		{
			if (topLeftIndex.y != midIndex)
			{
				return false;
			}
		}

		int i = (int)topLeftIndex.x;
		int j = (int)topLeftIndex.y;

        // Both the top-left cell and the far corner of the block's bounding box must lie on the
        // board; for example, a 1x3 block at (2,1) ends at column 3, which is under 5.
        if (i >= 0 && i < matrixFill.GetLength(0) && j >= 0 && j < matrixFill.GetLength(1) && (i + blockMatrix.GetLength(0) - 1) < matrixFill.GetLength(0) && (j + blockMatrix.GetLength(1) - 1) < matrixFill.GetLength(1))
        {
            bool canFill = true;
            for (i = 0; i < blockMatrix.GetLength(0); i++)
            {
                for (j = 0; j < blockMatrix.GetLength(1); j++)
                {
                    GameObject tile = blockMatrix[i, j];
                    // Null cells in the block matrix are gaps in the shape and need no free board
                    // cell.
                    if (tile)
                    {
                        int m = (int)topLeftIndex.x + i;
                        int n = (int)topLeftIndex.y + j;

                        if (!CheckTileIsEmpty(m, n))
                        {
                            canFill = false;
                            break;
                        }
                    }
                }
            }
            return canFill;
        }
		return false;
	}

	public int SetSelectedBlock(GameObject block)
	{
		int score = 0;
		if (CheckBlockCanFillInBoard(block))
		{
			TutorialBlock blockInfo = block.GetComponent<TutorialBlock>();

			Vector2 indexTopLeft = GetTopLeftIndexOfBlock(block);

			for (int i = 0; i < blockInfo.matrix.GetLength(0); i++)
			{
				for (int j = 0; j < blockInfo.matrix.GetLength(1); j++)
				{
					GameObject tile = blockInfo.matrix[i, j];
					if (tile)
					{
						int m = (int)indexTopLeft.x + i;
						int n = (int)indexTopLeft.y + j;

						SetTileSelected(tile, m, n);
					}
				}
			}
		}
		return score;
	}

	public void SetTileSelected(GameObject tile, int i, int j)
	{
		if (i >= 0 && i < matrixFill.GetLength(0) && j >= 0 && j < matrixFill.GetLength(1))
		{
			matrixFill[i, j] = tile;

			tile.transform.parent = transform;
			tile.transform.position = GetPosition(i , j);

			Debug.Log(i + "-" + j);
		}
	}

	public Vector3 GetPosition(int i, int j)
	{
		// Columns step right and rows step down from the top-left background tile; cell (2,3) sits
		// at (1.944, -1.296) from it.
		return new Vector3(j * tileSize, -i * tileSize) + new Vector3(topLeftBgrTile.transform.position.x, topLeftBgrTile.transform.position.y);
	}

	public Vector2 GetTopLeftIndexOfBlock(GameObject block)
	{
		TutorialBlock blockInfo = block.GetComponent<TutorialBlock>();
		Vector3 positionTopLeftOfBlock = blockInfo.matrix[0, 0].transform.position;

		// Moves from the centre of the top-left background tile to its outer corner, so the
		// flooring below picks the cell that the block's first tile is over.
		Vector3 topLeftBgrOfBoard = topLeftBgrTile.transform.position - new Vector3(TutorialBoard.tileSize / 2, -TutorialBoard.tileSize / 2);

		Vector3 deltaPosition = positionTopLeftOfBlock - topLeftBgrOfBoard;

		// With the background tile at the origin and the block's first tile at (0.7, -0.7), delta
		// is (1.024, -1.024); both values floor to 1, giving row 1, column 1.
		int y = Mathf.FloorToInt(deltaPosition.x / TutorialBoard.tileSize);
		int x = Mathf.FloorToInt(-deltaPosition.y / TutorialBoard.tileSize);

		return new Vector2(x, y);
	}

	public bool IsCleared()
	{
		if (checkRow)
		{
			for (int i = 0; i < matrixFill.GetLength(1); i++)
			{
				GameObject tile = matrixFill[midIndex, i];

				if (tile == null)
				{
					return false;
				}
			}
		}
		else
		{
			for (int i = 0; i < matrixFill.GetLength(0); i++)
			{
				GameObject tile = matrixFill[i, midIndex];

				if (tile == null)
				{
					return false;
				}
			}
		}

		return true;
	}

	public void ClearBoard()
	{
		AudioManager.PlaySound(AudioManager.Instance().collapseLevel1_2[0]);
		for (int i = 0; i < matrixFill.GetLength(0); i++)
		{
			for (int j = 0; j < matrixFill.GetLength(1); j++)
			{
				if (matrixFill[i, j])
				{
					// Only occupied cells are animated, each shrinking to zero over half a second.
					iTween.ScaleTo(matrixFill[i, j], Vector3.zero, 0.5f);
				}
			}
		}
	}

}
