/*
 * Shuffles the shape colours (ThemeModeController.tileColors, read by HexBlockRandomData and
 * ThemeModeController.GetTileObject) so each new hex game gives its shapes other colours.
 */
using UnityEngine;

public class BlockRandomDataHex {
	public static void RandomShapeColors() {
		Color[] colors = ThemeModeController.tileColors;
		for (int i = colors.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			Color tmp = colors[i];
			colors[i] = colors[j];
			colors[j] = tmp;
		}
	}
}
