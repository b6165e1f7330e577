/*
 * Builds a serializable snapshot of a square-board game: the score, the bomb counter, the filled
 * tiles and the waiting blocks. GetGameProgressBlockListOnly starts from the snapshot held by
 * ProgressData and refreshes only its blocks. When ProgressData has none, it builds a full
 * snapshot instead.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class GameProgress1010 {
	public TileData[,] matrix;
	public BlockData[] blockList;
	public int pointsScored;
	public int bombGenerateCount;
	public GameProgress1010() {
		
	}

	public static GameProgress1010 GetGameProgress(GameController gameController) {
		GameProgress1010 gameProgress = new GameProgress1010();
		Board board = gameController.board.GetComponent<Board>();
		gameProgress.pointsScored  = gameController.pointsScored;
		gameProgress.bombGenerateCount = board.bombGenerateCount;
		GameObject[,] matrixFill = board.matrixFill;
		// Has the board's dimensions; cells that hold no tile stay null.
		TileData[,] tileMatrix = new TileData[matrixFill.GetLength(0), matrixFill.GetLength(1)];

		for(int i =0;i < matrixFill.GetLength(0); i++){
			for(int j =0;j < matrixFill.GetLength(1); j++){
				if(matrixFill[i,j] != null){
					tileMatrix[i,j] = TileData.GetTileData(matrixFill[i,j]);
				}
			}
		}
		gameProgress.matrix = tileMatrix;

		BlockList blockList = gameController.blockList.GetComponent<BlockList>();
		gameProgress.SaveBlockList(blockList);
		return gameProgress;
	}
	//<=====
	public static GameProgress1010 GetGameProgressBlockListOnly(GameController gameController) {
		GameProgress1010 gameProgress = ProgressData.GetGameProgress1010();
		if(gameProgress == null){
			return GetGameProgress(gameController);
		}
		//chi update block list don
		BlockList blockList = gameController.blockList.GetComponent<BlockList>();
		gameProgress.SaveBlockList(blockList);
		return gameProgress;
	}
	//============
	public void SaveBlockList(BlockList bList) {
		List<BlockData> bListData = new List<BlockData>();

		foreach(GameObject go in bList.listBlocks) {
			if(go != null){
				BlockData blockData = new BlockData();

				Block block = go.GetComponent<Block>();
				blockData.matrix = block.renderMatrix;
				blockData.blockColor = block.shapeIndex;
				bListData.Add(blockData);
			}
		}
		this.blockList = bListData.ToArray();
	}
}
