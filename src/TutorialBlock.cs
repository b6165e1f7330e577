using UnityEngine;

public class TutorialBlock : MonoBehaviour
{
    public GameObject[,] matrix;

    public GameObject[] row0;
    public GameObject[] row1;
    public GameObject[] row2;

    public int nRow = 1;
    public int nCol = 1;

    // Start is called before the first frame update
    void Start()
    {
        GameObject[][] entryMatrix = { row0, row1, row2 };
        matrix = new GameObject[nRow, nCol];
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                matrix[i, j] = entryMatrix[i][j];
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
