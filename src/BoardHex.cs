/*
 * Runs a hexagonal puzzle board of radius N in cube coordinates (q + r + s = 0). Background tiles
 * live in hexMatrix and placed tiles in hexMatrixFill, both (2N+1)-square arrays addressed by Hex
 * through Utilities helpers. InitBoard must run first: it sizes the tiles from the RectTransform
 * height, builds the layout and fills both matrices. CheckBlockIsValid tests a dragged block,
 * SetSelectedBlock places its tiles, clears every full line through them and scores, and
 * CheckGameOver asks whether any waiting block still fits. Highlights, bomb spawning and the
 * delayed line sounds share instance fields between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardHex : MonoBehaviour {
	/// <summary>
	/// This per-board mode decides whether placed tiles have their rotation reset and whether bombs
	/// are loaded and spawned; CheckGameOver reads the static GameControllerHex.gameMode instead.
	/// </summary>
	public GameController.GameMode gameMode = GameController.GameMode.CanRotate;

	public float boardWidth;
	public float boardHeight;

	Bounds cameraBounds;

	/// <summary>
	/// Counts placements since the last bomb spawn in Bomb mode; at 5 a bomb is added and the count
	/// returns to zero.
	/// </summary>
	public int bombGenerateCount = 0;

	/// <summary>
	/// Board radius: a cell belongs to the board when |q|, |r| and |s| are each at most 4, which
	/// gives 61 cells and 9 on the longest line.
	/// </summary>
	private int N = 4;
	public static float tileWidth;
	public static float tileHeight;

	public static float padding;

	public GameObject tilePrefab;
	public GameObject testTile;

	/// <summary>
	/// Holds the background tiles repainted by HighlightForSelectedBlock; ClearHighlightedTiles
	/// restyles them and empties the list.
	/// </summary>
	public ArrayList highlightedTiles;

	public RectTransform rtBgr;

	/// <summary>
	/// Two sources let the two clips of a line clear play at the same time.
	/// </summary>
	AudioSource audioSourceFill1;
	AudioSource audioSourceFill2;

	public Layout hexLayout;

	/// <summary>
	/// Background tiles, one for each board cell; nothing here empties this matrix after InitBoard.
	/// </summary>
	public GameObject[,] hexMatrix;

	/// <summary>
	/// Placed tiles; a null entry marks an empty cell, and that emptiness is what the fit and line
	/// checks test.
	/// </summary>
	public GameObject[,] hexMatrixFill;

	public static float tileScale;

	/// <summary>
	/// numLines and isHaveBomb hold the results of the last CheckFillRowsAndColumns and are read
	/// 0.3 s later by PlayFillLineSoundWithNumLines, so a new clear before then overwrites them.
	/// </summary>
	private int numLines;
	private bool isHaveBomb;

	void Start () {
		audioSourceFill1 = gameObject.AddComponent<AudioSource>();
		audioSourceFill1.playOnAwake = false;

		audioSourceFill2 = gameObject.AddComponent<AudioSource>();
		audioSourceFill2.playOnAwake = false;
	}

	/// <summary>
	/// initMatrix may be null for an empty board; each non-null entry becomes a filled tile with
	/// its colour and, in Bomb mode, its bomb count.
	/// </summary>
	public void InitBoard(float expectedBoardHeight, TileData[,] initMatrix) {
		Debug.Log ("width height :" + Screen.width + " " + Screen.height);

		highlightedTiles = new ArrayList ();

		RectTransform rt = GetComponent<RectTransform> ();
		cameraBounds = Utilities.OrthographicBounds ();

		var sz = rt.rect.size;
		boardHeight = sz.y;
		// Pointy hexes stack their rows at 0.75 of their height, so 9 rows span 6.75 heights; a
		// 675-unit board gives tileHeight 100 and tileWidth √3·100/2 ≈ 86.6.
		tileHeight = boardHeight / ((2 * N + 1) * 0.75f);
		tileWidth = Mathf.Sqrt (3) * tileHeight / 2;

		float size = tileWidth * 0.5f;
		float colSize = tileWidth;

		Vector3 tilePrefabSize = tilePrefab.GetComponent<Renderer> ().bounds.size;
		// The layout gets half the tile width as its hex size, and tileScale stretches the prefab
		// sprite so its width matches one tile.
		tileScale = colSize / tilePrefabSize.x;

		hexMatrix = new GameObject[2*N+1, 2*N+1];
		hexMatrixFill = new GameObject[2*N+1, 2*N+1];

		hexLayout = new Layout (Layout.pointy, new Vector3 (size, size), new Vector3 (0, 0));


		GameObject tBgrParent = new GameObject ("T Bgr Parent");
		tBgrParent.transform.SetParent (gameObject.transform);
		tBgrParent.transform.localPosition = Vector3.zero;

		// Visits each cell of the hexagon: for column q, r runs from max(-N, -q-N) to min(N, -q+N)
		// so that s stays in range; q = 4 gives r = -4..0 (5 cells) and q = 0 gives r = -4..4 (9
		// cells).
		for (int q = -N; q <= N; q ++) {
			int r1 = Mathf.Max (-N, -q - N);
			int r2 = Mathf.Min (N, -q + N);
			for (int r = r1; r <= r2; r ++) {
				int s = -q - r;

				Hex hex = new Hex (q, r, s);
				Vector3 pos = Layout.HexToPixel (hexLayout, hex);

				// tile bgr
				GameObject tileObj = Instantiate (tilePrefab);
				tileObj.transform.SetParent (transform);
				tileObj.transform.localPosition = pos;
				tileObj.SetActive (true);
				tileObj.name = "Tile Bgr " + hex.q + "\t" + hex.r +"\t" + hex.s;

				SpriteRenderer sprRend = tileObj.GetComponent<SpriteRenderer> ();
				sprRend.sortingLayerName = "Board";

				ThemeModeController.GetTileBgrObject(tileObj);
				// Setting transform.parent keeps the world position just assigned. Keeping
				// background tiles under their own parent leaves the board's direct children to
				// fill tiles, which CheckIsAllCleared relies on.
				tileObj.transform.parent = tBgrParent.transform;
				tileObj.transform.localScale = Vector3.one * tileScale;

				Utilities.SetHexMatrixValue (hexMatrix, N, hex, tileObj);

				// tile fill
				if (initMatrix != null) {
					TileData data = Utilities.GetHexMatrixValue (initMatrix, N, hex);
					if (data != null) {
						var tileFillObj = Instantiate (tilePrefab);
						ThemeModeController.GetTileObject (tileFillObj, data.shapeColorName);
						tileFillObj.transform.SetParent (transform);
						tileFillObj.transform.localPosition = pos;
						tileFillObj.name = "Tile Fill " + hex.q + "\t" + hex.r +"\t" + hex.s;
						// The "Tile" prefix is what CheckIsAllCleared looks for to treat an object
						// as a filled tile.
						tileFillObj.tag = "Tile"+data.shapeColorName;

						sprRend = tileFillObj.GetComponent<SpriteRenderer> ();
						sprRend.sortingLayerName = "BoardFill";
						tileFillObj.SetActive (true);
						tileFillObj.transform.localScale = Vector3.one * tileScale;

						TileHex tile = tileFillObj.GetComponent<TileHex>();
						tile.shapeIndex = data.shapeColorName;
						sprRend.sprite = GlobalServices.shareInstance.getSpriteBlock(tile.shapeIndex);

						if (gameMode == GameController.GameMode.Bomb) {
							tile.SetHaveBomb(data.bombCount, false);     
						}

						Utilities.SetHexMatrixValue (hexMatrixFill, N, hex, tileFillObj);
					}
				}
			}
		}
	}


	/// <summary>
	/// Destroys every placed tile and empties each cell of hexMatrixFill; background tiles stay.
	/// </summary>
	public void Reset() {
		for (int q = -N; q <= N; q ++) {
			int r1 = Mathf.Max (-N, -q - N);
			int r2 = Mathf.Min (N, -q + N);
			for (int r = r1; r <= r2; r ++) {
				int s = -q - r;
				Hex hex = new Hex (q, r, s);

				GameObject go = Utilities.GetHexMatrixValue (hexMatrixFill, N, hex);
				Destroy (go);
				Utilities.SetHexMatrixValue (hexMatrixFill, N, hex, null);
			}
		}

		highlightedTiles.Clear ();

		BlockRandomDataHex.RandomShapeColors ();

		bombGenerateCount = 0;
	}

	/// <summary>
	/// Reapplies the theme to both layers; each fill tile keeps its stored shapeIndex, so only its
	/// look changes.
	/// </summary>
	public void UpdateSkin() {
		for (int q = -N; q <= N; q ++) {
			int r1 = Mathf.Max (-N, -q - N);
			int r2 = Mathf.Min (N, -q + N);
			for (int r = r1; r <= r2; r ++) {
				int s = -q - r;
				Hex hex = new Hex (q, r, s);

				var go = Utilities.GetHexMatrixValue (hexMatrix, N, hex);
				if (go) {
					ThemeModeController.GetTileBgrObject (go);
				}
				
				var go2 = Utilities.GetHexMatrixValue (hexMatrixFill, N, hex);
				if (go2) {
					ThemeModeController.GetTileObject (go2, go2.GetComponent<TileHex>().shapeIndex);    
				}
			}
		}
	}

	/// <summary>
	/// Moves one tile of a block onto the board: registers it at hex, reparents it, snaps it to the
	/// world position of the background tile there and tweens it to board scale. In CanRotate mode
	/// the rotation is cleared because the block may have been turned.
	/// </summary>
	public void SetTileSelected(GameObject tile, Hex hex) {
		Utilities.SetHexMatrixValue (hexMatrixFill, N, hex, tile);

		tile.transform.parent = transform;
		SpriteRenderer sprRend = tile.GetComponent<SpriteRenderer> ();
		sprRend.sortingLayerName = "BoardFill";
		sprRend.sortingOrder = 0;
		tile.name = "Tile Fill " + hex.q + " - " + hex.r + " - "+hex.s;

		GameObject go = Utilities.GetHexMatrixValue (hexMatrix, N, hex);
		tile.transform.position = go.transform.position;


		if (gameMode == GameController.GameMode.CanRotate) {
			tile.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		 
		iTween.ScaleTo(tile, Vector3.one * tileScale, 0.2f);
	}

	/// <summary>
	/// Converts the block centre from world into board-local space, where the layout origin sits,
	/// then rounds it to the nearest cell.
	/// </summary>
	public Hex GetCenterHexOfBlock(GameObject block) {
		Vector3 pos_World = block.GetComponent<BlockHex> ().getCenter ();
		Vector3 pos_Canvas = transform.InverseTransformPoint (pos_World);

		FractionalHex fractP = Layout.PixelToHex (hexLayout, pos_Canvas);

		return FractionalHex.HexRound (fractP);

	}

	/// <summary>
	/// With highlight on, the old preview is always cleared first, so moving a block off a fitting
	/// spot leaves no stale highlight.
	/// </summary>
	public bool CheckBlockIsValid(GameObject block, bool highlight) {        
		bool result = CheckBlockCanFillInBoard (block);    
		if (highlight) {
			ClearHighlightedTiles ();

			if (result) {
				HighlightForSelectedBlock (block);
			}
		}

		return result;
	}

	public bool CheckBlockCanFillInBoard(GameObject block) {
		if (block == null) return false;
		Hex hexCenter = GetCenterHexOfBlock (block);
		return CheckBlockCanFillInBoardWithIndex (block, hexCenter);
	}

	/// <summary>
	/// Each block point is an offset from the centre. The check fails on the first offset that
	/// lands outside the board (any cube coordinate beyond ±N) or on an occupied cell; bounds come
	/// first, so the matrix is read only for in-board cells.
	/// </summary>
	public bool CheckBlockCanFillInBoardWithIndex(GameObject block, Hex hexCenter) {
		if (block == null) return false;

		BlockHex blockHex = block.GetComponent<BlockHex> ();
		if (blockHex == null) {
			Debug.Log ("blockObj null");
		}
		Hex[] points = blockHex.blockInfo.points;

		foreach (Hex point in points) {
			Hex hexPos = Hex.Add (hexCenter, point);

			if( hexPos.q < -N || hexPos.q > N || hexPos.r < -N || hexPos.r > N || hexPos.s < -N || hexPos.s > N ) {
				return false;
			}

			GameObject tileFill = Utilities.GetHexMatrixValue (hexMatrixFill, N, hexPos);
			if (tileFill) {
				return false;
			}
		}
		Debug.Log("CAN FILL");
		return true;
	}

	public void PlaceSelectedBlockInPosition(GameObject block) {
		BlockHex blockHex = block.GetComponent<BlockHex> ();
		Hex hexCenter = GetCenterHexOfBlock (block);
		// This local N shadows the field: it is the block's own matrix radius, used to read the
		// block's tile at offset point, while SetTileSelected still uses the board's N.
		int N = blockHex.blockInfo.N;

		Hex[] points = blockHex.blockInfo.points;

		foreach (Hex point in points) {
			Hex hexPos = Hex.Add (hexCenter, point);

			GameObject tileMatrix = Utilities.GetHexMatrixValue (blockHex.hexMatrix, N, point);
			if (tileMatrix) {
				SetTileSelected (tileMatrix, hexPos);
				tileMatrix.tag = "Tile"+blockHex.shapeIndex;
			}
		}
	}

	/// <summary>
	/// If the block does not fit, this returns 0 and leaves the board unchanged. Otherwise the
	/// score is the block's own points plus the line score, and clearedPoints gets the line score
	/// including the bomb bonus. Lines are cleared before any bomb spawns, so the new bomb lands on
	/// a tile that stays.
	/// </summary>
	public int SetSelectedBlock(GameObject block, out int clearedPoints) {
		ClearHighlightedTiles();
		int resultPoint = 0;
		clearedPoints = 0;

		bool canFillIn = CheckBlockCanFillInBoard (block);
		if (canFillIn==true) {
			PlaceSelectedBlockInPosition (block);

			BlockHex blockHex = block.GetComponent<BlockHex> ();
			resultPoint += blockHex.getPointScrored ();

			clearedPoints = CheckFillRowsAndColumns (block);
			resultPoint += clearedPoints;

			// Posted after each successful placement, whatever the mode.
			NotificationCenter.DefaultCenter.PostNotification (this, "DecreaseBombCount");
			if (gameMode == GameController.GameMode.Bomb) {
				bombGenerateCount++;
				if (bombGenerateCount == 5) {
					bombGenerateCount = 0;
					GameObject go = RandomOneFilledTile ();
					if (go)
						go.GetComponent<TileHex>().SetHaveBomb();
				}
			}
		}

		return resultPoint;
	}

	/// <summary>
	/// The first pass makes sure a candidate exists, since otherwise the do-while would never end.
	/// Sampling picks q uniformly and then r within that column, so a cell in a 5-cell column comes
	/// up more often than one in a 9-cell column. Empty cells and tiles that already have a bomb
	/// are rejected.
	/// </summary>
	public GameObject RandomOneFilledTile() {
		GameObject tile;
		bool haveFreeTile = false;
		foreach (GameObject filledTile in hexMatrixFill)
			if (filledTile && !filledTile.GetComponent<TileHex> ().isHaveBomb)
				haveFreeTile = true;
		if (!haveFreeTile)
			return null;
		do {
			int q = Random.Range (-N, N + 1);
			int r1 = Mathf.Max (-N, -q - N);
			int r2 = Mathf.Min (N, -q + N);
			int r = Random.Range (r1, r2 + 1);
			int s = -q - r;

			tile = Utilities.GetHexMatrixValue (hexMatrixFill, N, new Hex (q, r, s));
			if (tile && tile.GetComponent<TileHex> ().isHaveBomb) {
				tile = null;
			}
		} while (tile==null);

		return tile;
	}

	/// <summary>
	/// Returns the first waiting block that fits at some centre, or null when none fits. Centres
	/// are scanned over a hexagon enlarged by half the block's N, because a centre off the board
	/// can still put every offset on it; board N 4 and block N 3 give radius 5.
	/// </summary>
	public GameObject CheckGameOver() {
		ArrayList listBlocks = GameControllerHex.sharedGameController.blockList.GetComponent<BlockListHex> ().listBlocks;

		foreach (GameObject block in listBlocks) {
			BlockHex scrBlock = block.GetComponent<BlockHex> ();
			int boarderNew = N + (scrBlock.blockInfo.N)/2;
			for (int q = -boarderNew; q <= boarderNew; q ++) {
				int r1 = Mathf.Max (-boarderNew, -q - boarderNew);
				int r2 = Mathf.Min (boarderNew, -q + boarderNew);
				for (int r = r1; r <= r2; r ++) {
					int s = -q - r;
					Hex hex = new Hex (q, r, s);
					if (GameControllerHex.gameMode == GameController.GameMode.CanRotate) {
						Hex[] points = scrBlock.blockInfo.points;
						// Pass 0 tests the original shape, and each later pass rotates the
						// previous result another 60°, covering 0–300°. points is fetched again
						// for each centre, so rotations do not pile up across centres.
						for (int rotateTime=0; rotateTime <= 5; rotateTime++) {
							bool result = true;
							if (rotateTime > 0) {
								points = BlockInfo.GetRotate60Points (points);
							}

							foreach (Hex blockHex in points) {
								Hex hexPos = Hex.Add (hex, blockHex);
								if (hexPos.q < -N || hexPos.q > N || hexPos.r < -N || hexPos.r > N || hexPos.s < -N || hexPos.s > N) {
									result = false;
									break;
								}

								GameObject tileFill = Utilities.GetHexMatrixValue (hexMatrixFill, N, hexPos);
								if (tileFill) {
									result = false;
									break;
								}
							}
							if (result==true) {
								return block;
							}
						}
					} else {
						bool result = true;

						Hex[] points = scrBlock.blockInfo.points;

						foreach (Hex blockHex in points) {
							Hex hexPos = Hex.Add (hex, blockHex);
							if (hexPos.q < -N || hexPos.q > N || hexPos.r < -N || hexPos.r > N || hexPos.s < -N || hexPos.s > N) {
								result = false;
								break;
							}

							GameObject tileFill = Utilities.GetHexMatrixValue (hexMatrixFill, N, hexPos);
							if (tileFill) {
								result = false;
								break;
							}
						}
						if (result==true) {
							return block;
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// For each cell the block just covered, checks the three lines through it: constant q,
	/// constant r and constant s. A line is full when every one of its cells holds a tile. Tiles of
	/// full lines are tagged "Destroyed", their bomb counts are summed, and they shrink before
	/// TileScaleToComplete destroys them.
	/// </summary>
	public int CheckFillRowsAndColumns(GameObject block) {	
		BlockHex blockHex = block.GetComponent<BlockHex> ();
		int bombCountNew = 0;
		int resultPoint = 0;
		numLines = 0;
		isHaveBomb = false;

		Hex hexCenter = GetCenterHexOfBlock (block);

		ArrayList arrRows = new ArrayList ();
		ArrayList arrColumns = new ArrayList ();
		ArrayList arrHeightLines = new ArrayList ();

		// These lists record full lines already handled, so a line through several block cells is
		// counted once; lines that were not full are checked again.
		List<int> listQ = new List<int> ();
		List<int> listR = new List<int> ();
		List<int> listS = new List<int> ();

		float timeUnit = 0.8f;
		float colorFactor = 1.15f;
		Hex[] points = blockHex.blockInfo.points;
		foreach (Hex point in points) {
			Hex hex = Hex.Add (hexCenter, point);
			bool isFilledLineQ = true;
			bool isFilledLineR = true;
			bool isFilledLineS = true;
			bool isNotEmptyLine = false;

			ArrayList arrQ = new ArrayList ();
			ArrayList arrR = new ArrayList ();
			ArrayList arrS = new ArrayList ();

			int q = hex.q;
			int r, s;
			if (!listQ.Contains(q)) {
				int r1 = Mathf.Max (-N, -q - N);
				int r2 = Mathf.Min (N, -q + N);
				for (r = r1; r <= r2; r ++) {
					isNotEmptyLine = true;
					s = -q - r;
					Hex objHex = new Hex (q, r, s);

					GameObject gob = Utilities.GetHexMatrixValue (hexMatrixFill, N, objHex);
					if (gob) {
						arrQ.Add (objHex);
					} else {
						isFilledLineQ = false;
						break;
					}
				}

				if (isFilledLineQ && isNotEmptyLine) {
					listQ.Add (q);

					numLines += 1;
					Debug.Log ("== X " + q);

					arrRows.Add (arrQ);
					foreach (Hex hexObj in arrQ) {
						// scale is the distance along the line from the placed cell, and the
						// shrink lasts (scale+1)·0.8/6 s: distance 0 gives about 0.13 s and
						// distance 3 about 0.53 s, so the clear ripples outward.
						int scale = Mathf.Abs (hex.r - hexObj.r);
						Debug.Log ("timeScale * " + scale);

						GameObject objDes = Utilities.GetHexMatrixValue (hexMatrixFill, N, hexObj);
						// A tile where two full lines cross is already tagged by the first line;
						// skipping it keeps it from being counted, animated or destroyed twice.
						if (objDes.tag == "Destroyed") {
							continue;
						}

						Hashtable hash = new Hashtable ();
						hash.Add ("Tile", objDes);

						objDes.tag = "Destroyed";
						var tileHex = objDes.GetComponent<TileHex> ();
						bombCountNew += tileHex.bombCount;
						tileHex.SetRemoved ();
						if (tileHex.isHaveBomb) {
							isHaveBomb = true;
						}
						float timeUnitScale = timeUnit / 6;
						Debug.Log ("timeUnit * " + timeUnitScale);
						
						// The completion callback runs on this board's object and receives the
						// tile through the hash.
						iTween.ScaleTo(objDes, iTween.Hash("scale", Vector3.zero, "delay", 0.3f, "time", (scale+1) * timeUnitScale, "onComplete", "TileScaleToComplete", "onCompleteParams", hash, "onCompleteTarget", gameObject, "easeType", iTween.EaseType.easeInOutBounce));

						//Combo color
						SpriteRenderer sprRended = objDes.GetComponent<SpriteRenderer> ();
						Color c = sprRended.color;
						iTween.ColorTo (objDes, iTween.Hash ("color", new Color (c.r * colorFactor, c.g * colorFactor, c.b * colorFactor), "time", 0.1f, "easeType", iTween.EaseType.easeInOutBounce, "loopType", iTween.LoopType.pingPong));
					}

				} 
			}

			r = hex.r;
			isNotEmptyLine = false;
			if (!listR.Contains (r)) {
				int q1 = Mathf.Max (-N, -r - N);
				int q2 = Mathf.Min (N, -r + N);
				for (int q2_ = q1; q2_ <= q2; q2_++) {
					isNotEmptyLine = true;
					s = -r - q2_;
					Hex objHex = new Hex (q2_, r, s);

					GameObject gob = Utilities.GetHexMatrixValue (hexMatrixFill, N, objHex);
					if (gob) {
						arrR.Add (objHex);
					} else {
						isFilledLineR = false;
						break;
					}
				}

				if (isFilledLineR && isNotEmptyLine) {
					listR.Add (r);

					numLines += 1;
					Debug.Log ("== Y " + r);

					arrColumns.Add (arrR);
					foreach (Hex hexObj in arrR) {
						int scale = Mathf.Abs (hex.q - hexObj.q);
						Debug.Log ("timeScale * " + scale);

						GameObject objDes = Utilities.GetHexMatrixValue (hexMatrixFill, N, hexObj);
						if (objDes.tag == "Destroyed") {
							continue;
						}
						Hashtable hash = new Hashtable ();
						hash.Add ("Tile", objDes);

						objDes.tag = "Destroyed";
						var tileHex = objDes.GetComponent<TileHex> ();
						bombCountNew += tileHex.bombCount;
						tileHex.SetRemoved ();
						if (tileHex.isHaveBomb) {
							isHaveBomb = true;
						}
						float timeUnitScale = timeUnit / 6;
						Debug.Log ("timeUnit * " + timeUnitScale);
						iTween.ScaleTo(objDes, iTween.Hash("scale", Vector3.zero, "delay", 0.3f, "time", (scale+1) * timeUnitScale, "onComplete", "TileScaleToComplete", "onCompleteParams", hash, "onCompleteTarget", gameObject, "easeType", iTween.EaseType.easeInOutBounce));

						//Combo color
						SpriteRenderer sprRended = objDes.GetComponent<SpriteRenderer> ();
						Color c = sprRended.color;
						iTween.ColorTo (objDes, iTween.Hash ("color", new Color (c.r * colorFactor, c.g * colorFactor, c.b * colorFactor), "time", 0.1f, "easeType", iTween.EaseType.easeInOutBounce, "loopType", iTween.LoopType.pingPong));
					}
				}

			}

			isNotEmptyLine = false;
			s = hex.s;
			if (!listS.Contains (s)) {
				int q1 = Mathf.Max (-N, -s - N);
				int q2 = Mathf.Min (N, -s + N);
				for (int q2_ = q1; q2_ <= q2; q2_++) {
					isNotEmptyLine = true;
					r = -s - q2_;
					Hex objHex = new Hex (q2_, r, s);

					GameObject gob = Utilities.GetHexMatrixValue (hexMatrixFill, N, objHex);
					if (gob) {
						arrS.Add (objHex);
					} else {
						isFilledLineS = false;
						break;
					}
				}

				if (isFilledLineS && isNotEmptyLine) {
					listS.Add (s);

					numLines += 1;
					Debug.Log ("== Z " + s);

					arrHeightLines.Add (arrS);
					foreach (Hex hexObj in arrS) {
						int scale = Mathf.Abs (hex.r - hexObj.r);
						Debug.Log ("timeScale * " + scale);

						GameObject objDes = Utilities.GetHexMatrixValue (hexMatrixFill, N, hexObj);
						if (objDes.tag == "Destroyed") {
							continue;
						}
						Hashtable hash = new Hashtable ();
						hash.Add ("Tile", objDes);

						objDes.tag = "Destroyed";
						var tileHex = objDes.GetComponent<TileHex> ();
						bombCountNew += tileHex.bombCount;
						tileHex.SetRemoved ();
						if (tileHex.isHaveBomb) {
							isHaveBomb = true;
						}
						float timeUnitScale = timeUnit / 6;
						Debug.Log ("timeUnit * " + timeUnitScale);
						iTween.ScaleTo(objDes, iTween.Hash("scale", Vector3.zero, "delay", 0.3f, "time", (scale+1) * timeUnitScale, "onComplete", "TileScaleToComplete", "onCompleteParams", hash, "onCompleteTarget", gameObject, "easeType", iTween.EaseType.easeInOutBounce));

						//Combo color
						SpriteRenderer sprRended = objDes.GetComponent<SpriteRenderer> ();
						Color c = sprRended.color;
						iTween.ColorTo (objDes, iTween.Hash ("color", new Color (c.r * colorFactor, c.g * colorFactor, c.b * colorFactor), "time", 0.1f, "easeType", iTween.EaseType.easeInOutBounce, "loopType", iTween.LoopType.pingPong));
					}
				}

			}
		}

		// Cells are emptied only after all lines are checked, so two full lines crossing at a
		// placed cell are both detected.
		foreach (ArrayList arr in arrRows) {
			foreach (Hex hexObj in arr) {
				Utilities.SetHexMatrixValue (hexMatrixFill, N, hexObj, null);
			}
		}

		foreach (ArrayList arr in arrColumns) {
			foreach (Hex hexObj in arr) {
				Utilities.SetHexMatrixValue (hexMatrixFill, N, hexObj, null);
			}
		}

		foreach (ArrayList arr in arrHeightLines) {
			foreach (Hex hexObj in arr) {
				Utilities.SetHexMatrixValue (hexMatrixFill, N, hexObj, null);
			}
		}


		Debug.Log ("Num lines: " + numLines);
		// The line score grows with the count: 1→10, 2→30, 3→60, 4→100, 5→150, 6 or more→210. Each
		// bomb count on a cleared tile adds 10, so two lines with bomb counts 2 and 1 score 30 +
		// 30 = 60.
		switch (numLines) {
		case 0:
			resultPoint = 0;
			break;
		case 1:
			resultPoint = 10;
			break;
		case 2:
			resultPoint = 30;
			break;
		case 3:
			resultPoint = 60;
			break;
		case 4:
			resultPoint = 100;
			break;
		case 5:
			resultPoint = 150;
			break;
		default:
			resultPoint = 210;
			break;
		}
		resultPoint += (bombCountNew * 10);

		// The 0.3 s delay matches the shrink tween's delay, so the sound starts with the
		// animation.
		Invoke ("PlayFillLineSoundWithNumLines", 0.3f);
		return resultPoint;
	}

	/// <summary>
	/// Plays the bomb sound if any cleared tile had a bomb, then one random clip from each of two
	/// arrays chosen by line count: 1, 2, or 3 and more.
	/// </summary>
	void PlayFillLineSoundWithNumLines() {
		if (GameData.GetSharedGamedata ().isSoundOff == false) {
			if (isHaveBomb) {
				AudioManager.PlaySound (AudioManager.Instance ().bombCancel);
			}

			if (numLines == 0) {
				return;
			}

			AudioClip[] audioClip1 = null;
			AudioClip[] audioClip2 = null;
			switch (numLines) {
			case 1:
				audioClip1 = AudioManager.Instance ().collapseLevel1_1;
				audioClip2 = AudioManager.Instance ().collapseLevel1_2;
				break;
			case 2:
				audioClip1 = AudioManager.Instance ().collapseLevel2_1;
				audioClip2 = AudioManager.Instance ().collapseLevel2_2;
				break;
			default:
				audioClip1 = AudioManager.Instance ().collapseLevel3_1;
				audioClip2 = AudioManager.Instance ().collapseLevel3_2;
				break;

			}
			AudioClip randAudioClip1 = audioClip1 [Random.Range (0, audioClip1.Length)];
			AudioClip randAudioClip2 = audioClip2 [Random.Range(0, audioClip2.Length)];

			audioSourceFill1.PlayOneShot (randAudioClip1);
			audioSourceFill2.PlayOneShot (randAudioClip2);
		}
	}

	void TileScaleToComplete(Hashtable param) {
		GameObject objDes = (GameObject) param ["Tile"];

		Destroy (objDes.gameObject);
	}

	/// <summary>
	/// Previews a placement by giving each background tile under a block offset the sprite of the
	/// block's tile there. All of them take a lighter version of the colour of the first covered
	/// offset, and each is recorded in highlightedTiles.
	/// </summary>
	public void HighlightForSelectedBlock(GameObject block) {
		Hex hexCenter = GetCenterHexOfBlock (block);

		BlockHex blockHex = block.GetComponent<BlockHex> ();

		Color c = Color.white; 
		bool isFirst = false;
		Hex[] points = blockHex.blockInfo.points;
		foreach (Hex point in points) {
			Hex hexPos = Hex.Add (hexCenter, point);

			GameObject tileMatrix = Utilities.GetHexMatrixValue (hexMatrix, N, hexPos);
			if (tileMatrix) {
				var spriteTileMatrix = tileMatrix.GetComponent<SpriteRenderer> ();

				GameObject tileSelected = Utilities.GetHexMatrixValue(blockHex.hexMatrix, blockHex.blockInfo.N, point);
				var spriteTileSelected = tileSelected.GetComponent<SpriteRenderer> ();

				if (!isFirst) {
					c = Utilities.getLighterColor(spriteTileSelected.color);
					isFirst = true;
				}

				spriteTileMatrix.color = c;
				spriteTileMatrix.sprite = spriteTileSelected.sprite;

				highlightedTiles.Add (tileMatrix);
			}
		}
	}

	/// <summary>
	/// Reapplies to each highlighted tile the theme call InitBoard used for background tiles,
	/// undoing the preview.
	/// </summary>
	public void ClearHighlightedTiles() {
		foreach (GameObject tileMatrix in highlightedTiles) {
			ThemeModeController.GetTileBgrObject (tileMatrix);
		}
		highlightedTiles.Clear ();
	}

	/// <summary>
	/// Plays the explosion, shakes the board for 1.5 s, and then iTween's completion calls
	/// GameOverByBombExplode.
	/// </summary>
	public void Explose() {
		AudioManager.PlaySound (AudioManager.Instance ().bombExploded);

		iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(1f, 1f), "time", 1.5f, "onComplete", "GameOverByBombExplode", "onCompleteTarget", gameObject));
	}

	public void GameOverByBombExplode() {
		GameControllerHex.sharedGameController.GameOver (true);
	}

	void Update () {
		
	}

	/// <summary>
	/// Only direct children are checked, and background tiles sit under their own parent. Tiles
	/// already tagged "Destroyed" but still shrinking do not count, so the board can read as
	/// cleared while they animate.
	/// </summary>
	public bool CheckIsAllCleared() {
		foreach (Transform child in transform) {
			if (child.gameObject.tag.StartsWith ("Tile")) {
				return false;
			}
		}

		return true;
	}

}
