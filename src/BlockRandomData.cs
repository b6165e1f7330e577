/*
 * The square board's pieces as int matrices indexed [column, row], 1 where a tile is: one tile,
 * the 2x2 and 3x3 squares, lines of 2 to 5 lying and standing, and the small and large L corners
 * in their four turns. Each kind of piece has its colour index into shapeColors, the shape colours
 * that ThemeModeController.tileColors holds.
 */
using UnityEngine;

public class BlockRandomData {
	private static BlockRandomData sharedInstance;

	private static readonly int[][,] shapes = {
		new int[,] { { 1 } },
		new int[,] { { 1, 1 }, { 1, 1 } },
		new int[,] { { 1, 1, 1 }, { 1, 1, 1 }, { 1, 1, 1 } },
		new int[,] { { 1 }, { 1 } },
		new int[,] { { 1, 1 } },
		new int[,] { { 1 }, { 1 }, { 1 } },
		new int[,] { { 1, 1, 1 } },
		new int[,] { { 1 }, { 1 }, { 1 }, { 1 } },
		new int[,] { { 1, 1, 1, 1 } },
		new int[,] { { 1 }, { 1 }, { 1 }, { 1 }, { 1 } },
		new int[,] { { 1, 1, 1, 1, 1 } },
		new int[,] { { 1, 1 }, { 1, 0 } },
		new int[,] { { 1, 1 }, { 0, 1 } },
		new int[,] { { 1, 0 }, { 1, 1 } },
		new int[,] { { 0, 1 }, { 1, 1 } },
		new int[,] { { 1, 1, 1 }, { 1, 0, 0 }, { 1, 0, 0 } },
		new int[,] { { 1, 1, 1 }, { 0, 0, 1 }, { 0, 0, 1 } },
		new int[,] { { 1, 0, 0 }, { 1, 0, 0 }, { 1, 1, 1 } },
		new int[,] { { 0, 0, 1 }, { 0, 0, 1 }, { 1, 1, 1 } }
	};

	// Colour index of each shape above: one tile, squares, lines by length, then the L corners.
	private static readonly int[] shapeColorIndexes = { 0, 1, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 7, 7, 8, 8, 8, 8 };

	public Color[] shapeColors {
		get { return ThemeModeController.tileColors; }
	}

	public static BlockRandomData getSharedInstance() {
		if (sharedInstance == null) {
			sharedInstance = new BlockRandomData();
		}
		return sharedInstance;
	}

	public static int[,] getRandomShapeData(bool isSmall, out int shapeIndex) {
		int index = isSmall ? 0 : Random.Range(0, shapes.Length);
		shapeIndex = shapeColorIndexes[index];
		return (int[,])shapes[index].Clone();
	}
}
