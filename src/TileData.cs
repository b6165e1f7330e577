/*
 * Serializable snapshot of a tile's shape index, bomb count and dot count, filled from a square
 * Tile or a hex TileHex. The hex version leaves dotCount at 0 because TileHex has no dots.
 */
using UnityEngine;

[System.Serializable]
public class TileData {
	public int	shapeColorName;
	public int	bombCount;

	public int	dotCount;

	public static TileData GetTileData (GameObject tile) {
		TileData data	=	new TileData ();
		Tile tileScript		=	tile.GetComponent<Tile> ();
		data.shapeColorName	=	tileScript.shapeIndex;
		data.bombCount		=	tileScript.bombCount;

		data.dotCount		=	tileScript.myNumDots;

		return data;
	}

	public static TileData GetTileDataHex (GameObject tile) {
		TileData data	=	new TileData ();
		TileHex tileScript		=	tile.GetComponent<TileHex> ();
		data.bombCount		=	tileScript.bombCount;
		data.shapeColorName	=	tileScript.shapeIndex;
		return data;
	}
}
