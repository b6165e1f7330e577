/*
 * Keeps the game board as two parallel 10 by 10 grids: matrix holds the background cells and
 * matrixFill holds the placed or ice tiles, with null marking an empty cell. Its size comes from a
 * UI rect. InitBoard must run first, because it creates both grids, the highlight list, the line
 * overlay arrays, the shared tile sizes and deltaTime. A drop runs in this order:
 * GetTopLeftIndexOfBlock maps the dragged block to a cell, CheckBlockIsValid tests the fit and
 * previews it, PlaceSelectedBlockInPosition moves the block's tiles onto the board, and
 * SetSelectedBlock scores the move through CheckFillRowsAndColumns. CheckGameOver and the hint
 * helpers reuse the same fit checks against every cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Board : MonoBehaviour {
	
	/// <summary>
	/// Static, so every Board shares the grid size. Boards are laid out square: InitBoard takes the
	/// height from the rect width and sets tileHeight equal to tileWidth.
	/// </summary>
	public static int matrixWidth = 10;
	public static int matrixHeight = 10;
	/// <summary>
	/// Instance copy of the mode that most methods read; InitBoard and CheckGameOver read the
	/// static GameController.gameMode instead.
	/// </summary>
	public GameController.GameMode gameMode = GameController.GameMode.CanRotate;
	/// <summary>
	/// Background cell objects indexed [i, j], where i counts columns left to right and j counts
	/// rows top to bottom as InitBoard lays them out; every cell is set once InitBoard has run.
	/// </summary>
	public GameObject[,] matrix;
	/// <summary>
	/// Placed tiles and ice tiles at the same indices as matrix; a null entry is what
	/// CheckTileIsEmpty treats as a free cell.
	/// </summary>
	public GameObject[,] matrixFill;
	public float boardWidth = 0;
	public float boardHeight  = 0;
	public RectTransform rectBoardBgr = null;
	
	private Bounds cameraBounds;
	
	/// <summary>
	/// Counts placements in Bomb mode; SetSelectedBlock plants a bomb and resets it to zero on
	/// every fifth placement.
	/// </summary>
	public int bombGenerateCount = 0;
	public static float tileWidth ;
	public static float tileHeight;
	public static float padding;
	
	public GameObject tilePrefab;
	public GameObject tileIcePrefab;
	public GameObject testTile;
	
	/// <summary>
	/// Background cells currently recolored as a placement preview; ClearHighlightedTiles restores
	/// their theme and empties the list.
	/// </summary>
	public ArrayList highlightedTiles;
	
	/// <summary>
	/// Two sources let PlayFillLineSoundWithNumLines play two collapse clips on top of each other.
	/// </summary>
	private AudioSource audioSourceFill1;
	private AudioSource audioSourceFill2;
	
	public GameObject lineHozPrefab;
	public GameObject lineVerPrefab;
	/// <summary>
	/// One overlay per line index, null when no overlay is shown; HighlightRowsAndColsCanClear uses
	/// these slots to know what already exists.
	/// </summary>
	GameObject[] listLineVerFlag;
	GameObject[] listLineHozFlag;
	public static float tileScale;
	/// <summary>
	/// Unit delay for each step of the tile removal animation; with 10 columns it is 0.7 / 10 =
	/// 0.07 s.
	/// </summary>
	private float deltaTime = 0;
	/// <summary>
	/// Set by CheckFillRowsAndColumns when a cleared line contained an ice tile.
	/// </summary>
	private bool haveIce;
	private ParticleSystem particleSnowExplosionPrefab;
	
	/// <summary>
	/// Audio sources are added at runtime with playOnAwake off, so they only sound through
	/// PlayOneShot.
	/// </summary>
	protected virtual void Start(){
		audioSourceFill1 = this.gameObject.AddComponent<AudioSource> ();
		audioSourceFill1.playOnAwake = false;
		
		audioSourceFill2 = this.gameObject.AddComponent<AudioSource> ();
		audioSourceFill2.playOnAwake = false;
	}
	
	/// <summary>
	/// Builds the background grid under a child parent object and, when initMatrix has exactly the
	/// board's dimensions, rebuilds saved filled tiles on top of it. Any earlier grids are
	/// replaced, not destroyed.
	/// </summary>
	public void InitBoard (float expectedBoardHeight, TileData[,] initMatrix) {
		listLineVerFlag = new GameObject[matrixWidth];
		listLineHozFlag = new GameObject[matrixHeight];
		
		Debug.Log ("width height :" + Screen.width + " " + Screen.height);
		
		matrix = new GameObject[matrixWidth,matrixHeight];
		matrixFill= new GameObject[matrixWidth,matrixHeight];
		
		// Example: 0.7 / 10 = 0.07 s per delay step.
		deltaTime = 0.7f / matrixFill.GetLength (0);

		highlightedTiles = new ArrayList ();
		Vector2 rectSize = rectBoardBgr.rect.size;
		boardWidth = boardHeight = rectSize.x;
		
		// Example: a rect 800 units wide gives tiles 80 units wide.
		tileWidth = tileHeight = boardWidth / (matrixWidth);
		
		float tileScaleOrigin = tileWidth;
		Vector3 widthBgr = tilePrefab.GetComponent<UnityEngine.Renderer>().bounds.size;
		float widthTileOrigin = widthBgr.x ;
		// Converts the cell size into a prefab scale. Example: 80 / 100 rendered width = 0.8,
		// which becomes 0.744 after the reduction below.
		float scaleTemp = tileScaleOrigin / widthTileOrigin;

		//smaller a bit
		tileScale = scaleTemp * 0.93f ;
		
		// Bgr
		GameObject bgrTileParent = new GameObject ("T Bgr Parent");
		bgrTileParent.transform.SetParent (gameObject.transform);
		bgrTileParent.transform.localPosition = Vector3.zero;
		// Layout starts at the top edge and works down, with the board centered on its parent's
		// origin.
		float tempPosY = boardHeight / 2f;
		
		for (int j = 0; j < matrixHeight; j ++) {
			float tempPosX = - boardWidth / 2f;
			for (int i = 0; i < matrixWidth; i++) {
				// Places each cell at its center. Example with boardWidth 800: cell (0, 0) sits at
				// x = -400 + 40 = -360 and y = 400 - 40 = 360.
				Vector3 position = new Vector3 (tempPosX + tileWidth/2f, tempPosY - tileHeight/2f);
				GameObject tile = GameObject.Instantiate (tilePrefab);
				SpriteRenderer render = tile.GetComponent<SpriteRenderer> ();
				tile.name = "Tile Bgr " + i + " - " + j;
				render.sortingLayerName = "Board";
				
				ThemeModeController.GetTileBgrObject(tile);
				
				tile.transform.parent = bgrTileParent.transform;
				tile.transform.localPosition= position;
				tile.transform.localScale = Vector3.one * tileScale;
				matrix [i, j] = tile;
				
				// A null or differently sized initMatrix is ignored, so the board starts empty.
				// The check runs again for every cell.
				if(initMatrix != null
				   && initMatrix.GetLength(0) == this.matrix.GetLength(0) 
				   && initMatrix.GetLength(1) == this.matrix.GetLength(1))
				{
					TileData tileData = initMatrix[i,j];
					if(tileData != null){
						tile = GameObject.Instantiate (tilePrefab);
						render = tile.GetComponent<SpriteRenderer> ();
						tile.name = "Tile Fill " + i + " - " + j;
						// The "Tile" prefix on this tag is what CheckIsAllCleared counts as a
						// remaining tile.
						tile.tag = "Tile" + tileData.shapeColorName;
						render.sortingLayerName = "BoardFill";
						tile.transform.parent = this.gameObject.transform;
						tile.transform.localPosition= position;
						tile.transform.localScale = Vector3.one * tileScale;
						
						ThemeModeController.GetTileObject(tile, tileData.shapeColorName);
						Tile tileObj = tile.GetComponent<Tile>();
						tileObj.AddDots(tileData.dotCount);
						tileObj.shapeIndex = tileData.shapeColorName;
						if(GameController.gameMode == GameController.GameMode.Bomb){
							tileObj.SetHaveBomb(tileData.bombCount, false);
						}
						matrixFill[i, j] = tile;
					}
				}
				tempPosX += tileWidth;
			}
			tempPosY -= tileHeight;
		}
	}
	
	/// <summary>
	/// Drops 17 ice tiles onto randomly chosen empty cells. Each one grows from zero scale in turn.
	/// </summary>
	public void RandomIces(float delayTime){
		// Also loads the prefab that RunParticleIceExplosion instantiates, so ice must be created
		// here before any ice tile is cleared.
		particleIceExplosionPrefab = Resources.Load<GameObject> ("Prefab/Particle System Ice Explosion");
		int numIce = 17;
		for (int i = 0; i < numIce; i ++) {
			int tempI = -1;
			int tempJ = -1;
			
			// Keeps drawing cells until it hits a free one, so each pass needs at least one empty
			// cell left.
			do{
				tempI = Random.Range(0, matrixWidth);
				tempJ = Random.Range(0, matrixHeight);
			}while(matrixFill[tempI, tempJ] != null);
			
			GameObject tile = GameObject.Instantiate (tileIcePrefab);
			ThemeModeController.GetTileObject(tile, 0);
			SpriteRenderer render = tile.GetComponent<SpriteRenderer> ();
			tile.name = "Tile Ice " + tempI + " - " + tempJ;
			tile.tag = "TileIce";
			render.sortingLayerName = "BoardFill";
			tile.transform.parent = this.gameObject.transform;
			tile.transform.localPosition= matrix[tempI, tempJ].transform.localPosition;
			// Starts invisible and grows to tileScale. Example: tile i = 4 starts at delayTime + 4
			// × 0.09375 = delayTime + 0.375 s.
			tile.transform.localScale = Vector3.zero;
			iTween.ScaleTo(tile, iTween.Hash("scale", Vector3.one * tileScale, "time", 0.125f,
			                                 "delay", delayTime + i * 0.125f * 0.75f,
			                                 "onstarttarget", this.gameObject,
			                                 "onstart", "PlaySoundIceAppear",
			                                 "onstartparams", tile
			                                 ));
			matrixFill[tempI, tempJ] = tile;
		}
	}
	
	/// <summary>
	/// iTween calls this at the start of each ice tile's growth, passing the tile, and it plays the
	/// tile's own AudioSource unless sound is off.
	/// </summary>
	private void PlaySoundIceAppear(GameObject obj){
		GameData gameData = GameData.GetSharedGamedata();
		if (gameData.isSoundOff == false) {
			AudioSource audioSource  = obj.GetComponent<AudioSource>();
			audioSource.Play();
		}
	}
	
	/// <summary>
	/// Clears every placed and ice tile and the preview list, and restarts the bomb count.
	/// Background cells are kept.
	/// </summary>
	public void Reset () {
		for (int i = 0; i < matrixFill.GetLength(0); i++) {
			for (int j = 0; j < matrixFill.GetLength(1); j++) {
				GameObject tile = matrixFill[i, j];
				GameObject.Destroy(tile);
				matrixFill[i, j] = null;
			}
		}
		highlightedTiles.Clear ();
		bombGenerateCount = 0;
	}
	
	/// <summary>
	/// Reapplies the current theme to every background cell and to every placed tile, including
	/// each tile's dots.
	/// </summary>
	public void UpdateSkin(){
		for (int i = 0; i < matrix.GetLength(0); i++) {
			for (int j = 0; j < matrix.GetLength(1); j++) {
				GameObject tile = matrix[i, j];
				if(tile){
					ThemeModeController.GetTileBgrObject(tile);
				}
			}
		}
		
		for (int i = 0; i < matrixFill.GetLength(0); i++) {
			for (int j = 0; j < matrixFill.GetLength(1); j++) {
				GameObject tile = matrixFill[i, j];
				if(tile){
					Tile tileObj = tile.GetComponent<Tile>();
					tileObj.UpdateSkinDots();
					ThemeModeController.GetTileObject(tile, tileObj.shapeIndex);
				}
			}
		}
	}
	
	/// <summary>
	/// An index outside the grid counts as not empty, so every fit check rejects shapes that hang
	/// over an edge.
	/// </summary>
	public bool CheckTileIsEmpty (int i, int j) {
		if (i >= 0 && i < matrixFill.GetLength(0) && j >= 0 && j < matrixFill.GetLength(1)) {
			GameObject tileFill = matrixFill[i, j];
			return tileFill == null;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Moves one block tile into cell (i, j): reparents it to the board, snaps it to the background
	/// cell's position and grows it to tileScale over 0.2 s. Out-of-range indices are ignored
	/// without error.
	/// </summary>
	public void SetTileSelected (GameObject tile, int i, int j) {
		if (i >= 0 && i < matrixFill.GetLength(0) && j >= 0 && j < matrixFill.GetLength(1)) {
			matrixFill [i, j] = tile;
			GameObject tileBgr = matrix [i, j];
			
			tile.transform.parent = this.transform;
			SpriteRenderer render = tile.GetComponent<SpriteRenderer> ();
			render.sortingLayerName = "BoardFill";
			render.sortingOrder = 0;
			tile.name = "Tile Fill " + i + " - " + j;
			tile.transform.position = tileBgr.transform.position;
			// Only rotatable modes reset the tile to zero rotation; other modes keep its current
			// rotation.
			if (gameMode == GameController.GameMode.CanRotate) {
				tile.transform.rotation = Quaternion.Euler (Vector3.zero);
			}
			iTween.ScaleTo (tile, Vector3.one*tileScale, 0.2f);
		}
	}
	
	/// <summary>
	/// Maps the center of the block's top-left tile to grid indices by measuring its offset from
	/// the board's top-left corner. Example: with tileWidth 80, corner (-400, 400) and center
	/// (-275, 315), the offset is (125, -85), giving i = floor(1.5625) = 1 and j = floor(1.0625) =
	/// 1. Points left of or above the board floor to negative indices.
	/// </summary>
	public Vector2 GetTopLeftIndexOfBlock (GameObject block) {
		Block blockObj = block.GetComponent<Block> ();
		Rect tileRect = blockObj.getTopLeftTileRect ();
		
		testTile.transform.position = tileRect.center;
		
		Vector3 topLeftTilePoint = tileRect.center;
		
		GameObject firstTile = matrix [0, 0];
		float minX = firstTile.transform.position.x - tileWidth / 2;
		// Uses tileWidth for the vertical half cell as well, which matches because cells are
		// square.
		Vector3 positionTopLeftCorner = new Vector3 (minX, firstTile.transform.position.y + tileWidth / 2);
		Vector3 topLeftTilePositionBoardFill = topLeftTilePoint - positionTopLeftCorner;

		int i = Mathf.FloorToInt (topLeftTilePositionBoardFill.x / tileWidth);
		// World y grows upward while j grows downward, hence the negation.
		int j = Mathf.FloorToInt (-topLeftTilePositionBoardFill.y /tileHeight);
		
		return new Vector2 (i, j);
	}
	
	/// <summary>
	/// With highlight set, any old preview is always removed, and a new one is drawn only when the
	/// block fits at its current position.
	/// </summary>
	public bool CheckBlockIsValid (GameObject block , bool highlight) {
		bool isValid = CheckBlockCanFillInBoard (block);
		if (highlight) {
			ClearHighlightedTiles();
			if(isValid){
				HighlightForSelectedBlock(block);
			}
		}
		return isValid;
	}
	
	// Use to hint button
	public bool CheckMatrixCanFillInBoard (int[,] matrix) {
		for (int i = 0; i < matrixFill.GetLength(0); i++) {
			for (int j = 0; j < matrixFill.GetLength(1); j++) {
				if(CheckMatrixCanFillInBoardWithIndex(matrix, new Vector2(i, j))){
					return true;
				}
			}
		}		
		return false;
	}
	
	// Use to hint button
	public bool CheckMatrixCanFillInBoardWithIndex (int[,] matrix, Vector2 topLeftIndex) {
		int i = (int)topLeftIndex.x;
		int j = (int)topLeftIndex.y;
		
		// Rejects the position before looking at any cells if the shape's bounding box would leave
		// the grid. Example: a 3-wide shape at i = 8 gives 8 + 3 - 1 = 10, which is not below 10,
		// so it returns false.
		if (i >= 0 && i < matrixFill.GetLength (0)
		    && j >= 0 && j < matrixFill.GetLength (1)
		    && i + matrix.GetLength (0) - 1 < matrixFill.GetLength (0)
		    && j + matrix.GetLength (1) - 1 < matrixFill.GetLength (1)) {
			bool isSpace = true;
			for (i = 0; i < matrix.GetLength(0); i++) {
				for(j = 0; j < matrix.GetLength (1); j++){
					if (matrix[i, j] != 0) {
						int tileFillI = (int)topLeftIndex.x + i;
						int tileFillJ =  (int)topLeftIndex.y + j;
						if (CheckTileIsEmpty (tileFillI, tileFillJ) == false) {
							isSpace = false;
							// break only leaves the inner loop; the outer loop keeps going, but
							// isSpace stays false, so the result is still correct.
							break;
						}
					}
				}
			}
			return isSpace;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Fit test at the block's current drag position; a null block never fits.
	/// </summary>
	public bool CheckBlockCanFillInBoard (GameObject block) {
		if (block == null) {
			return false;
		}
		Vector2 topLeftIndexOfBlock = GetTopLeftIndexOfBlock (block);
		return CheckBlockCanFillInBoardWithIndex (block, topLeftIndexOfBlock);
	}
	
	//Use for hint button
	public bool CheckBlockCanFillInBoardWithIndex (GameObject block , Vector2 topLeftIndex) {
		if (block == null) {
			return false;
		}
		Block blockObj = block.GetComponent<Block> ();

		return CheckBlockCanFillInBoardWithIndex(blockObj.matrix, topLeftIndex);
	}
	// Use for hint button
	public bool CheckBlockCanFillInBoardWithIndex (GameObject[,] blockMatrix , Vector2 topLeftIndex) {
		int i = (int)topLeftIndex.x;
		int j = (int)topLeftIndex.y;
		
		if (i >= 0 && i < matrixFill.GetLength (0) && j >= 0 && j < matrixFill.GetLength (1)
		    && i + blockMatrix.GetLength (0) - 1 < matrixFill.GetLength (0)
		    && j + blockMatrix.GetLength (1) - 1 < matrixFill.GetLength (1)) {
			bool isSpace = true;
			for (i = 0; i < blockMatrix.GetLength(0); i++) {
				for(j = 0; j < blockMatrix.GetLength (1); j++){
					GameObject tile = blockMatrix[i, j];
					if (tile) {
						int tileFillI = (int)topLeftIndex.x + i;
						int tileFillJ =  (int)topLeftIndex.y + j;
						if (CheckTileIsEmpty (tileFillI, tileFillJ) == false) {
							isSpace = false;
							break;
						}
					}
				}
			}
			return isSpace;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Assumes the caller has already confirmed the fit, since SetTileSelected skips cells outside
	/// the grid. The block's non-null tiles land at top-left plus their offset and take the block's
	/// shape tag.
	/// </summary>
	public void PlaceSelectedBlockInPosition (GameObject block) {
		ClearHighlightedTiles ();
		Block blockObj = block.GetComponent<Block> ();
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		for(int i = 0; i < blockObj.matrix.GetLength(0); i++){
			for(int j = 0; j < blockObj.matrix.GetLength (1); j++){
				GameObject tile = blockObj.matrix[i, j];
				if(tile){
					int tileFillI = (int)topLeftIndex.x + i;
					int tileFillJ =  (int)topLeftIndex.y + j;
					SetTileSelected (tile, tileFillI, tileFillJ);
					tile.tag = "Tile" + blockObj.shapeIndex;
				}
			}
		}
	}

	/// <summary>
	/// Call after PlaceSelectedBlockInPosition, because the line check reads the new tiles from
	/// matrixFill. The return value is the block's own points plus the clear points, and
	/// clearedPoints reports the second part alone.
	/// </summary>
	public int SetSelectedBlock (GameObject block , out int clearedPoints) {
		int totalPoints = 0;
		clearedPoints = 0;
		
		Block blockObj = block.GetComponent<Block> ();
		totalPoints += blockObj.getPointScrored();
		
		clearedPoints = CheckFillRowsAndColumns(block);
		totalPoints += clearedPoints;
		
		NotificationCenter.DefaultCenter.PostNotification(this,"DecreaseBombCount");

		if (gameMode == GameController.GameMode.Bomb) {
			bombGenerateCount++;
			// Example: placements 1 to 4 only increment the count; the 5th resets it and puts a
			// bomb on a random filled tile that has none, if such a tile exists.
			if (bombGenerateCount == 5) {
				bombGenerateCount = 0;
				GameObject fillTile = RandomOneFilledTile ();
				
				if (fillTile)
					fillTile.GetComponent<Tile>().SetHaveBomb();
			}
		}
		
		return totalPoints;
	}
	
	/// <summary>
	/// The first pass makes sure at least one filled tile without a bomb exists, so the random
	/// retry loop below can end; otherwise it returns null.
	/// </summary>
	public GameObject RandomOneFilledTile () {
		int i = 0;
		int j = 0;
		GameObject filledTile = null;
		bool haveFreeTile = false;
		foreach (GameObject tile in matrixFill)
			if (tile && !tile.GetComponent<Tile>().isHaveBomb)
				haveFreeTile = true;
		if (!haveFreeTile)
			return null;
		do {
			i = Random.Range (0, matrixFill.GetLength (0));
			j = Random.Range (0, matrixFill.GetLength (1));
			filledTile = matrixFill [i, j];
			if(filledTile && filledTile.GetComponent<Tile>().isHaveBomb){
				filledTile = null;
			}
		} while (filledTile == null);
		return filledTile;
	}
	
	/// <summary>
	/// Returns the first block in the block list that fits anywhere, or null when none does. In
	/// rotatable mode each of the four orientations counts as a fit.
	/// </summary>
	public GameObject CheckGameOver () {
		ArrayList listBlocks = GameController.sharedGameController.blockList.GetComponent<BlockList> ().listBlocks;
		foreach(GameObject block in listBlocks){
			
			if(block){
				for (int i = 0; i < matrixFill.GetLength(0); i++) {
					for(int j = 0; j < matrixFill.GetLength (1); j++){
						if (GameController.gameMode == GameController.GameMode.CanRotate) {
							Block blockObj = block.GetComponent<Block> ();
							GameObject[,] blockMatrix = blockObj.matrix;
							
							// Tries four orientations by replacing blockMatrix with its 90-degree
							// rotation after each failed attempt.
							for (int rotateIndex = 0; rotateIndex <= 3; rotateIndex++) {
								if(CheckBlockCanFillInBoardWithIndex(blockMatrix , new Vector2(i, j))){
									return block;
								}
								blockMatrix = Block.GetRotateBy90Matrix(blockMatrix);
							}
						} else {
							if(CheckBlockCanFillInBoardWithIndex(block , new Vector2(i, j))){
								return block;
							}
						}
					}
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Removes full lines that pass through the newly placed block, animates their removal and
	/// returns the clear points. It also sets waitTime to the length of the longest removal delay.
	/// The block's tiles must already be in matrixFill.
	/// </summary>
	public int CheckFillRowsAndColumns (GameObject block) {
		haveIce = false;
		waitTime = 0;
		int clearedPoints = 0;
		int totalNumDots = 0;
		int totalBombCounter = 0;
		// Only lines crossing the block's footprint are checked, since no other line can have
		// changed.
		int[] indexRowsFilled = CheckBlockFillAnyRows(block);
		int[] indexColsFilled = CheckBlockFillAnyColumns(block);
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		bool haveBombExplosed = false; 
		
		// In DoubleCross mode, completing at least one line in each direction empties the whole
		// board and scores every tile on it.
		if(gameMode == GameController.GameMode.DoubleCross
		   && indexRowsFilled.Length > 0
		   && indexColsFilled.Length > 0) {
			
			for (int i = 0; i < matrixFill.GetLength(0); i ++) {
				for (int j = 0; j < matrixFill.GetLength (1); j++) {
					GameObject fillTile = matrixFill[i, j];
					if(fillTile == null){
						continue;
					}
					Tile tile = fillTile.GetComponent<Tile>();
					
					totalBombCounter += tile.bombCount;
					
					// Each tile adds its dot count plus one, so a tile without dots still counts
					// once.
					totalNumDots += tile.myNumDots + 1; 
					int tileDelayOrder = 7;
					RunRemoveTileEffect(i, j, tileDelayOrder);
					// Every tile here uses order 7, so waitTime is 7 × 0.07 = 0.49 s.
					waitTime = tileDelayOrder * deltaTime;
					matrixFill[i, j] = null;
					
				}
			}
			
			clearedPoints += CalculatePointsAndPlaySound(indexRowsFilled.Length , indexColsFilled.Length, totalNumDots, totalBombCounter);
			
			return clearedPoints;
		}
		
		int tileDelayOrderByCol = 0;
		// The first pass does not null these cells. A crossing column can still reach them there,
		// sees the "Destroyed" tag set by RunRemoveTileEffect and skips them, so each crossing
		// tile is counted and animated only once.
		foreach(int i in indexRowsFilled) {
			int tempJ = (int)topLeftIndex.y;
			for (int j = 0; j < matrixFill.GetLength (1); j++) {
				GameObject fillTile = matrixFill[i ,j];
				if(fillTile.tag == "TileIce"){
					haveIce = true;
				}
				int delOrder = 0;
				// The delay grows with distance from the block's top-left row index. Example:
				// tempJ = 3 and j = 7 give delOrder 4 and an animation order of 5.
				if(j < tempJ){
					delOrder = tempJ - j;
				}else{
					delOrder = j - tempJ;
				}
				Tile tile = 	 fillTile.GetComponent<Tile>();
				
				if(tile.isHaveBomb){
					haveBombExplosed = true;
				}
				totalBombCounter += tile.bombCount;
				
				totalNumDots += tile.myNumDots + 1; 
				RunRemoveTileEffect(i, j, delOrder + 1);
				
				if(delOrder + 1 > tileDelayOrderByCol){
					tileDelayOrderByCol = delOrder + 1;
				}
				
			}
		}
		
		int tileDelayOrderByRow = 0;
		foreach(int i in indexColsFilled) {
			int tempI = (int)topLeftIndex.x;
			for (int j = 0; j < matrixFill.GetLength (0); j++) {
				GameObject fillTile = matrixFill[j ,i];
				// This tile was already removed by a crossing line in the first pass.
				if(fillTile.tag == "Destroyed"){
					continue;
				}
				if(fillTile.tag == "TileIce"){
					haveIce = true;
				}
				int delOrder = 0;
				if(j < tempI){
					delOrder = tempI - j;
				}else{
					delOrder = j - tempI;
				}
				Tile tile = fillTile.GetComponent<Tile>();
				if(tile.isHaveBomb){
					haveBombExplosed = true;
				}
				totalBombCounter += tile.bombCount;
				totalNumDots += tile.myNumDots + 1; 
				RunRemoveTileEffect(j, i, delOrder + 1);
				matrixFill[j, i] = null;
				if(delOrder + 1 > tileDelayOrderByRow){
					tileDelayOrderByRow = delOrder + 1;
				}
			}
		}
		
		// The first pass's cells are emptied only now, after the column pass has been able to
		// recognise the shared tiles.
		foreach(int i in indexRowsFilled) {
			for (int j = 0; j < matrixFill.GetLength (1); j++) {
				matrixFill[i ,j] = null;
			}
		}
		
		if(haveBombExplosed){
			AudioManager.PlaySound(AudioManager.Instance().bombCancel);
		}
		
		
		clearedPoints += CalculatePointsAndPlaySound(indexRowsFilled.Length , indexColsFilled.Length, totalNumDots, totalBombCounter);
		
		int tileDelayOrderByBoth = 0;
		// waitTime follows the larger of the two passes. Example: a largest order of 8 gives 8 ×
		// 0.07 = 0.56 s.
		if(tileDelayOrderByRow > tileDelayOrderByCol){
			tileDelayOrderByBoth = tileDelayOrderByRow;
		}else{
			tileDelayOrderByBoth = tileDelayOrderByCol;
		}
		
		waitTime = tileDelayOrderByBoth * deltaTime;
		
		return clearedPoints;
	}
	
	/// <summary>
	/// Static, so other scripts can wait this long before acting on the cleared board.
	/// </summary>
	public static float waitTime;
	/// <summary>
	/// Retags the tile "Destroyed", which makes CheckIsAllCleared and the column pass ignore it,
	/// then animates it away. In DailyMode an ice tile bursts into particles at once; every other
	/// tile flashes brighter and shrinks, and TileScaleToComplete destroys it afterwards.
	/// </summary>
	private void RunRemoveTileEffect (int i , int j, int delayOrder) {
		GameObject fillTile = matrixFill[i, j];
		iTween.Stop(fillTile);
		if(fillTile == null)return;
		if(gameMode == GameController.GameMode.DailyMode
		   && fillTile.tag == "TileIce"){
			fillTile.tag = "Destroyed";
			StartCoroutine(RunParticleIceExplosion( fillTile , 0));
		}
		else{
			Hashtable param = new Hashtable();
			param.Add("i", i);
			param.Add("j", j);
			param.Add("Tile", fillTile);
			Tile fillTileObj = fillTile.GetComponent<Tile>();
			fillTile.tag = "Destroyed";
			fillTileObj.SetRemoved();
			
			fillTile.transform.localScale = Vector3.one * tileScale;
			
			// Outside DailyMode the shrink waits 0.5 s and lasts delayOrder × deltaTime; in
			// DailyMode it starts at once and each step lasts 0.03 s longer. Example: at order 3
			// that is 0.21 s after the wait, or 0.3 s in DailyMode.
			float extraDelay = 0;
			float extraTimeToEndScale = 0.03f;
			
			if(gameMode != GameController.GameMode.DailyMode){
				float scaleBrigter = 1.15f;
				Color fillTileColor = fillTile.GetComponent<SpriteRenderer>().color;
				// Multiplies each color channel by 1.15 and ping-pongs every 0.1 s, so the flash
				// repeats until the tile is destroyed.
				iTween.ColorTo(fillTile, iTween.Hash(
					"color", new Color(fillTileColor.r * scaleBrigter, fillTileColor.g * scaleBrigter, fillTileColor.b * scaleBrigter),
					"time", 0.1f,
					"easeType", iTween.EaseType.easeInOutBounce,
					"loopType", iTween.LoopType.pingPong
					));
				extraDelay = 0.5f;
				extraTimeToEndScale = 0;
			}
			
			iTween.ScaleTo(fillTile, iTween.Hash("scale", Vector3.zero, 
			                                     "delay", extraDelay,
			                                     "time", delayOrder * (deltaTime + extraTimeToEndScale),
			                                     "onComplete", "TileScaleToComplete",
			                                     "onCompleteParams", param,
			                                     "onCompleteTarget", this.gameObject,
			                                     "easeType", iTween.EaseType.easeInOutBounce));
			
		}
		
		
	}
	
	GameObject particleIceExplosionPrefab;
	/// <summary>
	/// Spawns the ice burst at the tile after the delay and removes the tile right away, with no
	/// shrink.
	/// </summary>
	IEnumerator RunParticleIceExplosion(GameObject tile, float delayTime){
		yield return new WaitForSeconds(delayTime);
		GameObject particle = GameObject.Instantiate(particleIceExplosionPrefab);
		particle.transform.position = tile.transform.position;
		GameObject.Destroy(tile);
	}
	
	/// <summary>
	/// Predicts, before placement, the first-index lines the block would complete. A line counts
	/// when every empty cell in it is covered by a part of the block. Example: at top-left j = 2,
	/// board cell j = 4 maps to block offset 2.
	/// </summary>
	public int[] CheckBlockWillFillAnyRows (GameObject block) {
		List<int> result = new List<int> ();
		Block blockObj = block.GetComponent<Block> ();
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		for(int i = 0; i < blockObj.matrix.GetLength(0); i++){
			bool fillRow = true;
			int tempI = (int)topLeftIndex.x + i;
			for(int j = 0; j < matrixFill.GetLength (1); j++){
				int tempJ = j - (int)topLeftIndex.y;
				if(CheckTileIsEmpty(tempI, j)){
					if(tempJ < 0 || tempJ >= blockObj.matrix.GetLength (1) || blockObj.matrix[i, tempJ] == null){
						fillRow = false;
						break;
					}
				}
			}
			if(fillRow) {
				result.Add (tempI);
			}
		}
		
		return result.ToArray ();
	}
	
	/// <summary>
	/// Mirror of the line prediction above for the second index: a line counts when every empty
	/// cell in it is covered by the block.
	/// </summary>
	public int[] CheckBlockWillFillAnyColumns (GameObject block) {
		List<int> result = new List<int> ();
		Block blockObj = block.GetComponent<Block> ();
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		for(int j = 0; j < blockObj.matrix.GetLength(1); j++){
			bool fillRow = true;
			int tempJ = (int)topLeftIndex.y + j;
			for(int i = 0; i < matrixFill.GetLength(0); i++){
				int tempI = i - (int)topLeftIndex.x;
				if(CheckTileIsEmpty(i, tempJ)){
					if(tempI < 0 || tempI >= blockObj.matrix.GetLength(0) || blockObj.matrix[tempI, j] == null){
						fillRow = false;
						break;
					}
				}
			}
			if(fillRow) {
				result.Add (tempJ);
			}
		}
		
		return result.ToArray ();
	}
	
	/// <summary>
	/// Post-placement check: a line through the block's span counts only when none of its cells is
	/// empty.
	/// </summary>
	public int[] CheckBlockFillAnyRows (GameObject block) {
		List<int> result = new List<int> ();
		Block blockObj = block.GetComponent<Block> ();
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		for(int i = 0; i < blockObj.matrix.GetLength(0); i++){
			bool fillRow = true;
			int tempI = (int)topLeftIndex.x + i;
			for(int j = 0; j < matrixFill.GetLength (1); j++){
				if(CheckTileIsEmpty(tempI, j)){
					fillRow = false;
					break;
				}
			}
			if(fillRow) {
				result.Add (tempI);
			}
		}
		
		return result.ToArray ();
	}
	
	public int[] CheckBlockFillAnyColumns (GameObject block) {
		List<int> result = new List<int> ();
		Block blockObj = block.GetComponent<Block> ();
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		for(int j = 0; j < blockObj.matrix.GetLength(1); j++){
			bool fillRow = true;
			int tempJ = (int)topLeftIndex.y + j;
			for(int i = 0; i < matrixFill.GetLength(0); i++){
				if(CheckTileIsEmpty(i, tempJ)){
					fillRow = false;
					break;
				}
			}
			if(fillRow) {
				result.Add (tempJ);
			}
		}
		
		return result.ToArray ();
	}
	
	/// <summary>
	/// In DoubleCross the score is 10 plus a multiplier for the row and column combination times
	/// the tile and dot total; even a move that clears nothing earns 10. Example: 2 rows with 20
	/// plain tiles gives 10 + 75 × 20 = 1510. Other modes use a fixed table for the number of lines
	/// plus 10 per bomb counter. Example: 3 lines and bomb counters totalling 2 give 60 + 20 = 80.
	/// </summary>
	private int CalculatePointsAndPlaySound (int numRows, int numCols, int totalNumDots, int totalBombCounter) {
		int clearedPoints = 0;
		int numLines = numRows + numCols;
		if (gameMode == GameController.GameMode.DoubleCross) {
			int numComparingBricks = 10;
			if (numRows + numCols == 0) {
				
				clearedPoints += numComparingBricks;
			} else if ((numCols == 0 && numRows == 1) || (numCols == 1 && numRows == 0)) {
				clearedPoints += numComparingBricks + 25 * totalNumDots;			
			} else if ((numCols == 0 && numRows == 2) || (numCols == 2 && numRows == 0)) {			
				clearedPoints += numComparingBricks + 75 * totalNumDots;
			} else if ((numCols == 0 && numRows == 3) || (numCols == 3 && numRows == 0) || (numCols == 1 && numRows == 1)) {
				clearedPoints += numComparingBricks + 125 * totalNumDots;
			} else if ((numCols == 2 && numRows == 1) || (numCols == 1 && numRows == 2)) {
				clearedPoints += numComparingBricks + 200 * totalNumDots;
			} else if ((numCols == 0 && numRows == 4) || (numCols == 4 && numRows == 0) || (numCols == 2 && numRows == 2)) {
				clearedPoints += numComparingBricks + 250 * totalNumDots;
			} else if ((numCols == 1 && numRows == 3) || (numCols == 3 && numRows == 1)) {
				clearedPoints += numComparingBricks + 375 * totalNumDots;
			} else if ((numCols == 2 && numRows == 3) || (numCols == 3 && numRows == 2)) {
				clearedPoints += numComparingBricks + 500 * totalNumDots;
				
			} else if ((numCols == 1 && numRows == 4) || (numCols == 4 && numRows == 1)) {
				clearedPoints += numComparingBricks + 625 * totalNumDots;
			} else {
				clearedPoints += numComparingBricks + 1250 * totalNumDots;
			}
		} else {
			switch (numLines) {
			case 0:
				clearedPoints = 0;
				break;
			case 1:
				clearedPoints = 10;
				break;
			case 2:
				clearedPoints = 30;
				break;
			case 3:
				clearedPoints = 60;
				break;
			case 4:
				clearedPoints = 100;
				break;
			case 5:
				clearedPoints = 150;
				break;
			default:
				clearedPoints = 210;
				break;
			}
			clearedPoints += totalBombCounter * 10;
		}
		
		PlayFillLineSoundWithNumLines (numLines);
		return clearedPoints;
	}
	
	/// <summary>
	/// Picks clip sets for 1, 2, or 3 and more lines. The second source plays one random clip from
	/// its set on every clear, while the first source is skipped in DailyMode. Nothing plays for
	/// zero lines or when sound is off.
	/// </summary>
	void PlayFillLineSoundWithNumLines (int numLines) {
		GameData gameData = GameData.GetSharedGamedata();
		if (gameData.isSoundOff == false && numLines != 0) {
			AudioClip[] extraClip2 = null;

			AudioClip[] clips = null;

			switch (numLines) {
			case 1:
				clips = AudioManager.Instance().collapseLevel1_1;
				extraClip2 = AudioManager.Instance().collapseLevel1_2;
				break;
			case 2:
				clips = AudioManager.Instance().collapseLevel2_1;
				extraClip2 = AudioManager.Instance().collapseLevel2_2;
				break;
			default:
				clips = AudioManager.Instance().collapseLevel3_1;
				extraClip2 = AudioManager.Instance().collapseLevel3_2;
				break;
			}
			
			AudioClip clip = extraClip2[Random.Range(0, extraClip2.Length)];
			audioSourceFill2.PlayOneShot(clip);
			if(this.gameMode != GameController.GameMode.DailyMode){
				AudioClip clip1 = clips[Random.Range(0, clips.Length)];
				audioSourceFill1.PlayOneShot(clip1);
			}
		}
	}
	
	/// <summary>
	/// Called by iTween when the shrink ends; destroys the tile passed in the parameter table.
	/// </summary>
	private void TileScaleToComplete(Hashtable param){
		GameObject tile = (GameObject)param["Tile"];
		GameObject.Destroy (tile);
	}
	
	/// <summary>
	/// Previews a placement by giving each covered background cell the block tile's sprite and a
	/// lighter color. All cells take the color derived from the first tile that lands on the board,
	/// and parts outside the grid are skipped.
	/// </summary>
	public void HighlightForSelectedBlock(GameObject block){
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		Block blockObj = block.GetComponent<Block> ();
		Color baseColor = Color.white;
		bool isAddedBaseColor = false;
		for(int i = 0; i < blockObj.matrix.GetLength(0); i++){
			for(int j = 0; j < blockObj.matrix.GetLength (1); j++){
				GameObject tile = blockObj.matrix[i, j];
				if(tile){
					int tempI = (int)topLeftIndex.x + i;
					int tempJ = (int)topLeftIndex.y + j;
					if(tempI >= 0 && tempI < matrix.GetLength(0)
					   && tempJ >= 0 && tempJ < matrix.GetLength(1)) {//Fill In Boards
						GameObject bgrTile = matrix[tempI , tempJ];
						SpriteRenderer bgrTileRender = bgrTile.GetComponent<SpriteRenderer>();
						SpriteRenderer tileRender = tile.GetComponent<SpriteRenderer>();
						if(isAddedBaseColor == false){ 
							baseColor = Utilities.getLighterColor(tileRender.color);
							isAddedBaseColor = true;
						}
						bgrTileRender.color = baseColor;
						bgrTileRender.sprite = tileRender.sprite;
						highlightedTiles.Add (bgrTile);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the themed look of every previewed cell and forgets them.
	/// </summary>
	public void ClearHighlightedTiles(){
		foreach(GameObject bgrTile in highlightedTiles){
			ThemeModeController.GetTileBgrObject(bgrTile);
		}
		highlightedTiles.Clear ();
	}
	
	/// <summary>
	/// Plays the explosion, hides the bomb canvas, shakes the board for 1.5 s, then iTween calls
	/// GameOverByBombExplode.
	/// </summary>
	public void Explose () {
		AudioManager.PlaySound(AudioManager.Instance().bombExploded);
		GameController.sharedGameController.bombCanvas.gameObject.SetActive (false);
		iTween.ShakePosition (gameObject,
		                      iTween.Hash("amount", new Vector3 (1, 1),
		            "time", 1.5f, "onComplete","GameOverByBombExplode",
		            "onCompleteTarget", gameObject));
	}
	
	public void GameOverByBombExplode () {
		print ("Ahihi 4");
		GameController.sharedGameController.GameOver (true);
	}

	
	/// <summary>
	/// Updates the clearable-line overlays in place. It creates an overlay for each newly listed
	/// index, fades out overlays whose index is no longer listed and leaves the rest alone. Entries
	/// in rows index listLineVerFlag and draw vertical overlays at matrix[i, 0]'s x; entries in
	/// cols draw horizontal overlays at matrix[0, i]'s y.
	/// </summary>
	public void HighlightRowsAndColsCanClear(int[] rows, int[] cols){
			for(int i = 0; i < listLineVerFlag.Length; i++){
				bool lineIsCanClear = false;
				foreach(int row in rows){
					if(i == row){
						lineIsCanClear = true;
						break;
					}
				}
				if(lineIsCanClear == true){
					if(listLineVerFlag[i] == null){
						//Row
						GameObject lineVerObj = GameObject.Instantiate(lineVerPrefab);
						if(ThemeModeController.IsDayMode()){
							lineVerObj.GetComponent<SpriteRenderer>().color = new Color(200f/255f, 200f/255f, 200f/255f, 100f/255f);
						}else{
							lineVerObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 100f/255f);
						}
						
						Vector3 scale = lineVerObj.transform.localScale;
						lineVerObj.transform.localScale = new Vector3(tileScale,scale.y, scale.z);
						lineVerObj.transform.position = new Vector3(matrix[i, 0].transform.position.x, 0);
						// Fades in from full transparency to the color just set, over 0.2 s.
						iTween.FadeFrom(lineVerObj, iTween.Hash("alpha", 1f, "amount", 0f, "time", 0.2f,"easeType", iTween.EaseType.linear));
						listLineVerFlag[i] = lineVerObj;
					}
				}else if(listLineVerFlag[i] != null){
					RemoveLine(listLineVerFlag[i]);
					listLineVerFlag[i] = null;
				}
			}
			
			for(int i = 0; i < listLineHozFlag.Length; i++){
				bool lineIsCanClear = false;
				foreach(int col in cols){
					if(i == col){
						lineIsCanClear = true;
						break;
					}
				}
				if(lineIsCanClear == true){
					if(listLineHozFlag[i] == null){
						GameObject lineHozObj = GameObject.Instantiate(lineHozPrefab);
						
						if(ThemeModeController.IsDayMode()){
							lineHozObj.GetComponent<SpriteRenderer>().color = new Color(200f/255f, 200f/255f, 200f/255f, 1f);
						}else{
							lineHozObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 100f/255f);
						}
						Vector3 scale = lineHozObj.transform.localScale;
						lineHozObj.transform.localScale = new Vector3(scale.x, tileScale, scale.z);
						lineHozObj.transform.position = new Vector3(0, matrix[0, i].transform.position.y);
						iTween.FadeFrom(lineHozObj, iTween.Hash("alpha", 1f, "amount", 0f, "time", 0.2f,"easeType", iTween.EaseType.linear));
						listLineHozFlag[i] = lineHozObj;
					}
				}else if(listLineHozFlag[i] != null){
					RemoveLine(listLineHozFlag[i]);
					listLineHozFlag[i] = null;
				}
			}
	}
	
	/// <summary>
	/// Fades out and forgets every overlay, for example when the drag ends.
	/// </summary>
	public void HideAllCanClearHighlights(){
		for(int i = 0; i < listLineVerFlag.Length; i++){
			if(listLineVerFlag[i] != null){
				RemoveLine(listLineVerFlag[i]);
				listLineVerFlag[i] = null;
			}
		}
		
		for(int i = 0; i < listLineHozFlag.Length; i++){
			if(listLineHozFlag[i] != null){
				RemoveLine(listLineHozFlag[i]);
				listLineHozFlag[i] = null;
			}
		}
	}
	
	
	/// <summary>
	/// Fades the overlay to transparent over 0.2 s, and InActiveGameObject then destroys it.
	/// </summary>
	private void RemoveLine(GameObject lineObj){
		Hashtable param = new Hashtable();
		param.Add("GameObject", lineObj);
		iTween.FadeTo(lineObj, 
		              iTween.Hash("alpha", 0f, "amount", 0f, "time", 0.2f,"easeType", iTween.EaseType.linear,
		            "onCompleteParams", param,
		            "onComplete" , "InActiveGameObject",
		            "onCompleteTarget", gameObject));
	}
	
	private void InActiveGameObject(Hashtable param){
		GameObject.Destroy((GameObject)param["GameObject"]);
	}
	
	/// <summary>
	/// Looks only at the board's direct children. Background cells sit under their own parent and
	/// are never visited, and removed tiles are tagged "Destroyed", so only live placed tiles and
	/// ice ("TileIce") make the board count as not cleared.
	/// </summary>
	public bool CheckIsAllCleared(){
		foreach(Transform child in transform){
			if(child.gameObject.tag.StartsWith("Tile")){
				return false;
			}
		}
		return true;
	}
}
