/*
 * Holds a skin's sprites and gives its background tint: light grey by day or dark grey by night
 * when isHaveBgrColor is set, otherwise white.
 */
using UnityEngine;

public class SkinData {
	UnityEngine.Sprite	bgrSprite;
	UnityEngine.Sprite	blockSprite;

	public bool isHaveBgrColor;

	private static Sprite tileSpritePrefab;
	private static Sprite tileSpriteBgrPrefab;

	public SkinData (string blockNameVal) {
	}
	public SkinData (string blockNameVal, string blockDayNameVal, string bgrNameVal, string bgrDayNameVal) {
	}

	public Color GetBgrColor() {
		if (isHaveBgrColor) {
			if (ThemeModeController.IsDayMode()) {
				return Utilities.hexToColor ("#DADADA");
			}
			else {
				return Utilities.hexToColor ("#444444");
			}
		}
		return Color.white;
	}
}
