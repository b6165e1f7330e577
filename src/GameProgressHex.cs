/*
 * Builds the hex-board snapshot: the score, the bomb counter, the hex tile grid and the waiting
 * blocks. The block-list-only path starts from gameController.GetGameProgress() and refreshes only
 * the blocks. When that call returns null, it builds a full snapshot from the board instead.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class GameProgressHex {
	public TileData[,] matrix;
	public BlockDataHex[] blockList;
	public int pointsScored;
	public int bombGenerateCount;
	public GameProgressHex() {
		
	}

	public static GameProgressHex GetGameProgress(GameControllerHex gameController) {
		GameProgressHex gameProgress = new GameProgressHex();
		BoardHex board = gameController.board.GetComponent<BoardHex>();
		gameProgress.pointsScored  = gameController.pointsScored;
		gameProgress.bombGenerateCount = board.bombGenerateCount;
		GameObject[,] matrixFill = board.hexMatrixFill;
		// Has hexMatrixFill's dimensions; null entries mark empty cells, and filled ones are
		// converted through TileData.GetTileDataHex.
		TileData[,] tileMatrix = new TileData[matrixFill.GetLength(0), matrixFill.GetLength(1)];

		for(int i =0;i < matrixFill.GetLength(0); i++){
			for(int j =0;j < matrixFill.GetLength(1); j++){
				if(matrixFill[i,j] != null){
					tileMatrix[i,j] = TileData.GetTileDataHex(matrixFill[i,j]);
				}
			}
		}
		gameProgress.matrix = tileMatrix;

		BlockListHex blockList = gameController.blockList.GetComponent<BlockListHex>();
		gameProgress.SaveBlockList(blockList);

		return gameProgress;
	}
	//<=====
	public static GameProgressHex GetGameProgressBlockListOnly(GameControllerHex gameController) {
		GameProgressHex gameProgress = gameController.GetGameProgress();
		if(gameProgress == null){
			return GetGameProgress(gameController);
		}
		//chi update block list don
		BlockListHex blockList = gameController.blockList.GetComponent<BlockListHex>();
		gameProgress.SaveBlockList(blockList);
		return gameProgress;
	}
	//============
	public void SaveBlockList(BlockListHex bList) {
		List<BlockDataHex> bListData = new List<BlockDataHex>();

		foreach(GameObject go in bList.listBlocks) {
			if(go != null){
				BlockDataHex blockData = new BlockDataHex();

				BlockHex block = go.GetComponent<BlockHex>();
				blockData.N = block.blockInfo.N;
				blockData.points = block.blockInfo.points;
				blockData.blockColor = block.shapeIndex;
				bListData.Add(blockData);
			}
		}
		this.blockList = bListData.ToArray();
	}
}
