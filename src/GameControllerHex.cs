/*
 * Runs one hexagon-board game session: it restores or starts a board, turns mouse or touch drags
 * into block placements, adds up the score, and grants magic hats, which swap a block in the list
 * for a small one. Start picks the saved slot for the static gameMode and either rebuilds the
 * board from it or starts fresh. Update then routes each frame through MouseAction, which on
 * release asks BoardHex to place the block and saves progress after every change. Afterwards
 * CheckGameOVer decides between playing on, offering a hat, or GameOver. A single flag,
 * isRunningAddMagicHatEffect, blocks all input while reward popups animate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class GameControllerHex : MonoBehaviour {
    /// <summary>
    /// Static, so the chosen mode is kept across instances and scene loads; Start copies it into
    /// the board, and it also selects the save slot, best-score field and leaderboard.
    /// </summary>
    public static GameController.GameMode gameMode = GameController.GameMode.Bomb;
    private GameData gameData;
    /// <summary>
    /// Also static; Update ignores input unless this is Playing, and PauseGame, GameOver and Start
    /// switch it.
    /// </summary>
    public static GameController.GameState gameState = GameController.GameState.Playing;

    #region Board Bound Calc
    // Camera Bounds
    private Bounds cameraBounds;
    // Reduce height due to annoying admob ads
    private float admobHeight;
    #endregion

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is non-null only while this controller's scene
    /// object is alive.
    /// </summary>
    public static GameControllerHex sharedGameController = null;

    // GameObjects
    public GameObject board;
    public GameObject boardUI;
    public GameObject blockList;
    public GameObject blockPrefab;
    public GameObject magicHat;
    public GameObject hatBounds;
    public GameObject hatPosition;
    public GameObject magicWandParent;
    public GameObject particleMagicHatApply;
    public Button[] buttonRotates;

    /// <summary>
    /// The popup created by RunAnimationAddMagicHat; DidRunAnimationAddBonusPoints reads it to know
    /// whether a hat popup is still pending.
    /// </summary>
    private GameObject panelNumHatAdd;

    // Labels
    public Text textNumMagicHat;
    public Text textPointsAdd;
    public Text textPointsScored;
    public Text textBestScore;



    // UI Prefabs
    public GameObject canvasPausePrefab;
    public GameObject canvasMagicHatShopPrefab;
    public GameObject canvasMagicHatTutorialPrefab;
    public GameObject canvasGameOverPrefab;
    public GameObject canvasGameOverUseHatPrefab;
    public GameObject canvasGameOverWatchVideoPrefab;
    private GameObject canvasGameOver;
    private GameObject canvasMagicHatShopClone;

    // Power ups
    public GameObject bombPrefab;

    // Score
    public int pointsScored = 0;
    /// <summary>
    /// Score before the latest placement; the counting animation runs from this value up to
    /// pointsScored.
    /// </summary>
    private int lastPointsScored = 0;
    private float pointsAnimDuration = 0f;

    // Ads Vars
    public Canvas mainCanvas;

    // Magic hat
    public bool didViewRewardAd;
    /// <summary>
    /// How many thousand-point steps have already paid out a hat. For example, with 2350 points it
    /// is 2, so the next hat comes at 3000.
    /// </summary>
    private int currentNumHatAdded;

    #region Drag Data
    /// <summary>
    /// Set to whatever collider the pointer hits on press, even one without BlockHex; the release
    /// handlers check for BlockHex before acting.
    /// </summary>
    private GameObject gameObjectToDrag;
    /// <summary>
    /// True only between a press on a block and its release; it gates drag movement, the idle hint
    /// timer and the fix-up in OnApplicationPause.
    /// </summary>
    private bool draggingMode = false;
    /// <summary>
    /// Set on mouse press and cleared on release, so drag updates only run while the button is held
    /// after a press this controller saw.
    /// </summary>
    private bool isMoved = false;
    /// <summary>
    /// Pointer position minus the block's position before it was lifted; keeping it constant stops
    /// the block from jumping to centre on the pointer.
    /// </summary>
    private Vector3 offset;
    private Vector3 v3Target;
    private Vector3 touchWorldPos;
    /// <summary>
    /// Lift applied while dragging: half the block's real height plus one tile height, so the block
    /// shows above the finger instead of under it.
    /// </summary>
    private Vector3 deltaVector = new Vector3(0, 1f, 0);
    private Vector3 dragObjectOriginal;
    /// <summary>
    /// Scale before dragging, restored when a drop fails or the hat cannot be used.
    /// </summary>
    private Vector3 localScaleOriginal;
    /// <summary>
    /// The block's home slot in the block list, not the point where the drag started; failed drops
    /// return the block here.
    /// </summary>
    private Vector3 localPosOriginal;
    private Vector3 dragToPoint;

    // For hint
    private Vector3 blockHintScale = new Vector3(0, 0, 0);
    /// <summary>
    /// Seconds without a drag; reaching 10 triggers the hint.
    /// </summary>
    private float hintTime = 0f;
    /// <summary>
    /// A block the board reports as placeable; CheckGameOVer also fills it, so the hint can reuse
    /// that result.
    /// </summary>
    private GameObject blockHint;
    private bool isShowHint = false;

    // Magic Hat
    private bool insideMagicHat = false;

    /// <summary>
    /// Despite its name, it is also set by the board-cleared bonus popup; while true, Update
    /// returns before handling any input.
    /// </summary>
    private bool isRunningAddMagicHatEffect = false;
    #endregion

    private RaycastHit hit;
    /// <summary>
    /// BoardHex cached in Start; some methods still fetch it again through board.GetComponent,
    /// which yields the same component.
    /// </summary>
    private BoardHex boardMono;

    /// <summary>
    /// Bonus popup instance, destroyed in DidRunAnimationAddBonusPoints.
    /// </summary>
    private GameObject panelBoardCleared;
    #region Ads callback

    /// <summary>
    /// Reward-video result; only a true result grants hats, through BuyMagicHat.
    /// </summary>
    public void CallbackVideo(bool param) {
        if (param) {
            BuyMagicHat();
        }
    }

    #endregion

    #region instance methods
    // Use this for initialization
    void Start() {
        // With a colour background, the sprite background and board UI are hidden and the theme
        // colours are applied instead.
        GoogleAnalyticsV4.instance.LogScreen("Hexa");
        if (VersionConfig.USING_COLOR_BACKGROUND) {
            GameObject background = GameObject.Find("background");
            if (background) {
                background.SetActive(false);
            }

            ThemeModeController.UpdateThemMode();
            this.boardUI.SetActive(false);
        }
        // Load all prefabs UI if not instantiated yet
        if (canvasPausePrefab == null) {
            // Each prefab not set in the inspector is loaded from Resources by path; a missing
            // resource leaves it null and Instantiate would fail later.
            canvasPausePrefab = Resources.Load("Prefab/CanvasPause") as GameObject;
        }
        if (canvasMagicHatShopPrefab == null) {
            canvasMagicHatShopPrefab = Resources.Load("Prefab/CanvasBuyMagicHat") as GameObject;
        }
        if (canvasGameOverPrefab == null) {
            canvasGameOverPrefab = Resources.Load("Prefab/CanvasGameOver") as GameObject;
        }
        if (canvasMagicHatTutorialPrefab == null) {
            canvasMagicHatTutorialPrefab = Resources.Load("Prefab/CanvasMagicHatTutorial") as GameObject;
        }
        if(canvasGameOverUseHatPrefab == null) {
            canvasGameOverUseHatPrefab = Resources.Load("Prefab/CanvasGameOverUseHat") as GameObject;
        }
        if(canvasGameOverWatchVideoPrefab == null) {
            canvasGameOverWatchVideoPrefab = Resources.Load("Prefab/CanvasGameOverWatchVideo") as GameObject;
        }

        // Shape colours are randomized before any block list is built, so both restored and new
        // block lists use them.
        BlockRandomDataHex.RandomShapeColors();

        gameData = GameData.GetSharedGamedata();
        gameState = GameController.GameState.Playing;
        // Published only after gameData is loaded, so other code reaching this instance finds the
        // data ready.
        sharedGameController = this;

        UpdateBestScoreText();
        UpdateNumMagicHatText();
        boardMono = board.GetComponent<BoardHex>();
        boardMono.gameMode = gameMode;

        // A local that shadows the field, so the board is always laid out with zero ad height
        // here.
        float admobHeight = 0f;

        // Init board or load last game
        GameProgressHex progressHex = GetGameProgress();
        // A saved slot means a game in progress: the board, bomb counter, block list and score are
        // restored from it, and then a game-over check runs in case the saved board has no moves
        // left.
        if (progressHex != null) {
            boardMono.InitBoard(admobHeight, progressHex.matrix);
            boardMono.bombGenerateCount = progressHex.bombGenerateCount;
            blockList.GetComponent<BlockListHex>().RandomBlocks(progressHex.blockList);
            pointsScored = progressHex.pointsScored;

            // Rebuilt from the score so hats already earned before the save are not granted again;
            // 2350 points gives 2.
            currentNumHatAdded = pointsScored / 1000;
            UpdatePointsScoredText();

            // Check game over
            CheckGameOVer();

        }
        else {
            boardMono.InitBoard(admobHeight, null);
            blockList.GetComponent<BlockListHex>().RandomBlocks(null);
        }
        // The key joins the mode's integer value with the bool text, e.g. mode 2 on hex gives
        // "ShowTutorial2True".
        string tutorialKeyName = "ShowTutorial" + (int)gameMode + gameData.isHex;
        if (PlayerPrefs.GetInt(tutorialKeyName) == 1) {
            if (gameMode != GameController.GameMode.Classic) {
                Instantiate(GlobalServices.shareInstance.canvasTutorialPrefab);
            }
            // The flag is cleared even in Classic mode, where no tutorial is shown, so each mode
            // and board type checks it only once.
            PlayerPrefs.SetInt(tutorialKeyName, 0);
        }
    }

    /// <summary>
    /// Maps the mode to its saved slot; Classic and any mode other than Bomb, Hard or CanRotate
    /// share the classic slot. A null result means no saved game.
    /// </summary>
    public GameProgressHex GetGameProgress() {
        ProgressData progressData = ProgressData.GetSharedProgressData();
        if (GameControllerHex.gameMode == GameController.GameMode.Bomb) {
            return progressData.progressBombHex;
        }
        else if (GameControllerHex.gameMode == GameController.GameMode.Hard) {
            return progressData.progressHardHex;
        }
        else if (GameControllerHex.gameMode == GameController.GameMode.CanRotate) {
            return progressData.progressRotateHex;
        }
        else {
            return progressData.progressClassicHex;
        }
    }

    /// <summary>
    /// Uses the same mode-to-slot mapping as GetGameProgress and then writes everything to storage;
    /// passing null erases the current mode's game.
    /// </summary>
    private void SaveGameProgress(GameProgressHex savedProgress) {
        ProgressData progressData = ProgressData.GetSharedProgressData();
        if (GameControllerHex.gameMode == GameController.GameMode.Bomb) {
            progressData.progressBombHex = savedProgress;
        }
        else if (GameControllerHex.gameMode == GameController.GameMode.Hard) {
            progressData.progressHardHex = savedProgress;
        }
        else if (GameControllerHex.gameMode == GameController.GameMode.CanRotate) {
            progressData.progressRotateHex = savedProgress;
        }
        else {
            progressData.progressClassicHex = savedProgress;
        }
        SaveLoadProgress.SaveGame();
    }

    /// <summary>
    /// Keeps one shop instance: it is created on first use and only reactivated afterwards.
    /// </summary>
    public void ShowCanvasBuyMagicHat() {
        if (canvasMagicHatShopClone == null) {
            canvasMagicHatShopClone = Instantiate(canvasMagicHatShopPrefab);
        }
        else {
            canvasMagicHatShopClone.SetActive(true);
        }
    }
	#endregion
	#region public methods
	//INAPP BUTTON
	public void BuyMagicHat()
	{
		// Each purchase or rewarded video adds exactly three hats.
		gameData.numMagicHat = gameData.numMagicHat+3;
		UpdateNumMagicHatText();
	}

	
	/// <summary>
	/// Restart Game 
	/// - Reset all game data to default
	/// - Update text
	/// - Board refresh
	/// - Regenerate random blocks
	/// </summary>
	public void RestartGame()
	{
        // Cleared first so a popup interrupted by the restart cannot leave input blocked.
        isRunningAddMagicHatEffect = false;
        
		// Clear saved game
		SaveGameProgress(null);
		// Reset together with the score so hat rewards start again at 1000.
		currentNumHatAdded = 0;

		pointsScored = 0;

		UpdateNumMagicHatText();
		UpdatePointsScoredText();
		UpdateBestScoreText();

		// The board is reset before the hint is cleared and the block list rebuilt; the state
		// returns to Playing last.
		board.GetComponent<BoardHex>().Reset();
		DisableBlockHint();
		blockList.GetComponent<BlockListHex>().Reset();

		gameState = GameController.GameState.Playing;
	}
	
	public void PauseGame() {
        // Pausing is refused while a block is held, so a drag is never left half-finished under
        // the pause screen.
        if (gameObjectToDrag == null) {
            //show pause
            gameState = GameController.GameState.Pause;
            Instantiate(canvasPausePrefab);
        }
	}
	#endregion
	#region instance methods2
	//update text
	private void UpdateNumMagicHatText() {
		textNumMagicHat.text = gameData.numMagicHat.ToString();
	}
	
	private void UpdatePointsScoredText() {
		textPointsScored.text = pointsScored.ToString();
	}
	
	/// <summary>
	/// Hard mode has no branch here and shows the shared hex best score.
	/// </summary>
	private void UpdateBestScoreText() {
        if (GameControllerHex.gameMode == GameController.GameMode.Bomb) {
            textBestScore.text = gameData.bestScoredBombHex.ToString();
        } else if (GameControllerHex.gameMode == GameController.GameMode.CanRotate) {
            textBestScore.text = gameData.bestScoredRotateHex.ToString();
        }
        else {
            textBestScore.text = gameData.bestScoredHex.ToString();
        }
	}
	
    /// <summary>
    /// When game over
    /// - Set state to game over
    /// - Save best score
    /// - Report score and show game over canvas
    /// </summary>
    public void GameOver(bool bombExploded = false) {

        // Erase game progress
        SaveGameProgress(null);

        // Define leader board
        string leaderBoardId = string.Empty;

        //save bestScore
        if (GameControllerHex.gameMode == GameController.GameMode.Bomb) {
            // The saved game has already been erased above, so reopening after a loss starts
            // fresh. Each branch raises only its own mode's best score.
            if (pointsScored > gameData.bestScoredBombHex) {
                gameData.bestScoredBombHex = pointsScored;
            }
            leaderBoardId = VersionConfig.KEYS_LEADERBOARD_HEX_BOMB;
        }
        else if (GameControllerHex.gameMode == GameController.GameMode.CanRotate) {
            if (pointsScored > gameData.bestScoredRotateHex) {
                gameData.bestScoredRotateHex = pointsScored;
            }
            leaderBoardId = VersionConfig.KEYS_LEADERBOARD_HEX_ROTATE;
        }
        else {
            //set game over status
            if (pointsScored > gameData.bestScoredHex) {
                // Reached by Classic, Hard and any other mode, which all share bestScoredHex and
                // the classic leaderboard.
                gameData.bestScoredHex = pointsScored;
            }
            //Report leaderboard
            leaderBoardId = VersionConfig.KEYS_LEADERBOARD_HEX_CLASSIC;
        }

        // Post all scores to leaderboard too
        if (PlayerPrefs.HasKey("PostedAllScores") == false) {
            // Runs once per install, guarded by the PostedAllScores preference key.
            GameData.PostAllScoresToLeaderboard();
            PlayerPrefs.SetInt("PostedAllScores", 1);
        }

        // The score is reported only to a signed-in local user; failures are not retried.
        if(Social.localUser.authenticated == true) {
            Social.ReportScore(pointsScored, leaderBoardId, (bool success) => {
                if (success) {
                    Debug.Log("Success");
                }
            });
        }

        // Set before any ad shows, so Update ignores input while the interstitial and the
        // game-over canvas are up.
        gameState = GameController.GameState.GameOver;

        // Show Ads then canvas game over
        UnityEngine.Events.UnityAction callback = () => {
            canvasGameOver = Instantiate(canvasGameOverPrefab);
            CanvasGameOver canvasGameOverUI = canvasGameOver.GetComponent<CanvasGameOver>();
            // The explosion flag only counts in Bomb mode; other modes always pass false to the
            // canvas.
            canvasGameOverUI.isBombExplode = (GameControllerHex.gameMode == GameController.GameMode.Bomb) && bombExploded;
            GlobalServices.shareInstance.LogFinishOneGame(gameData.isHex, GameControllerHex.gameMode);
        };

        // On Android, an available interstitial runs first and opens the game-over canvas in its
        // callback; otherwise the canvas opens at once.
        if (Application.platform == RuntimePlatform.Android) {

            // Show interstitial ads chance random
            if (Advertisements.Instance.IsInterstitialAvailable()) {
                Advertisements.Instance.ShowInterstitial(callback);
            }
            else {
                callback();
            }
        }
        else {
            callback();
        }
    }

	/// <summary>
	/// Advances the global theme and then repaints the board and block list.
	/// </summary>
	public void ChangeToNextSkin()
	{
		ThemeModeController.ToNextSkin();
		UpdateSkin();
	}
	
	public void UpdateSkin()
	{
		board.GetComponent<BoardHex>().UpdateSkin();
		blockList.GetComponent<BlockListHex>().UpdateSkin();
	}
	// Update is called once per frame
	void Update()
	{
		// Effects, pause and game over freeze the hint timer and input alike.
		if (gameState == GameController.GameState.GameOver
			|| gameState == GameController.GameState.Pause || isRunningAddMagicHatEffect) {
			return;
		}

		// The hint counts only while nothing is dragged; DisableBlockHint resets the timer on each
		// new drag.
		if (!draggingMode) {

            // Increase hint time
            if (!isShowHint) {
                hintTime += Time.deltaTime;
                // After 10 idle seconds the hint fires once; isShowHint stops it repeating until
                // DisableBlockHint clears it.
                if (hintTime >= 10f) {

                    if (!blockHint) {
                        // Reuses a block CheckGameOVer already found; otherwise asks the board
                        // now.
                        blockHint = board.GetComponent<BoardHex>().CheckGameOver();
                    }
                    // Run animation hint
                    if (blockHint) {
                        blockHintScale = blockHint.transform.localScale;
                        blockHint.GetComponent<BlockHex>().RunHintAnimation(blockHintScale);
                    }
                    isShowHint = true;
                }
            }
        }

		// Using input
        MouseAction();

    }

	#region Using Remote From Mobile
	/// <summary>
	/// Touch version of MouseAction with the same begin, move and end steps; any frame with more
	/// than one touch is ignored as a whole.
	/// </summary>
	void TouchAction()
	{
		if (Input.touches.Length > 1) {
			return;
		}
		
		foreach (Touch t in Input.touches) {
			
			switch (t.phase) {
				
				// Declared drag
			case TouchPhase.Began :
				
				// Like the mouse path, this uses a 3D physics raycast, so blocks need 3D colliders
				// to be picked.
				Ray ray = Camera.main.ScreenPointToRay(t.position);
				if (Physics.Raycast(ray, out hit)) {
					gameObjectToDrag = hit.collider.gameObject;
					// Check if object has ClickableObject component
					if (gameObjectToDrag.GetComponent<BlockHex>()) {
                        DisableBlockHint();

                        localScaleOriginal = gameObjectToDrag.transform.localScale;
						localPosOriginal = gameObjectToDrag.GetComponent<BlockHex>().posInBlockList;

                        // Change to dragable sprite type
                        gameObjectToDrag.GetComponent<BlockHex>().SetChildDragState();

						dragObjectOriginal = gameObjectToDrag.transform.position;

						// For example, a block 2 units tall on tiles 0.5 high is lifted 1.5 units
						// above the pointer.
						deltaVector = new Vector3(0f, gameObjectToDrag.GetComponent<BlockHex>().realBlockHeight * 0.5f + BoardHex.tileHeight);
						
						dragToPoint = gameObjectToDrag.transform.position + deltaVector;

						iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 0.5f);
						
						gameObjectToDrag.transform.position = dragToPoint;

						// The offset is measured from the pre-lift position, and deltaVector is
						// added back while moving, so the block stays lifted.
						touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0f));
						
						//calculate the offset
						offset = touchWorldPos - dragObjectOriginal;
						
						draggingMode = true;
					}
				}
				break;
				
			case TouchPhase.Moved:
				
				// Dragging down
				if (gameObjectToDrag && gameObjectToDrag.GetComponent<BlockHex>() != null && draggingMode) {
					//Calculate a new position
					touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0f));
					
					// Drag steps mirror MouseAction; see the comments there.
					v3Target = touchWorldPos - offset;
					
					gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;
					
                    board.GetComponent<BoardHex>().CheckBlockIsValid(gameObjectToDrag, true);
					
					// If magic hat contains the object then run animation scale small
					if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position)) {
						if (!insideMagicHat) {
							Debug.Log("Scale down");
							iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
							iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.5f, 0.2f);
							insideMagicHat = true;
						}
					}
					else {
						if (insideMagicHat) {
							Debug.Log("Scale up");
							iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 0.2f);
							iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);
							insideMagicHat = false;
						}
					}
				}
				break;
			
			case TouchPhase.Ended :
				
				// Dragging
				if (gameObjectToDrag) {
					if (gameObjectToDrag.GetComponent<BlockHex>() != null)
					{
						// Drop logic is the same as the mouse release path below, including
						// scoring, hat rewards and saving.
						if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position)) {
							
							if (gameData.numMagicHat > 0) {
								UsingMagicHat(gameObjectToDrag);
							}
							else {
								gameObjectToDrag.transform.localScale = localScaleOriginal;
								iTween.MoveTo(gameObjectToDrag, localPosOriginal, 0.2f);
								ShowCanvasBuyMagicHat();
							}
						}
						else {
							int pointsResult = 0;

							int resultScore = board.GetComponent<BoardHex>().SetSelectedBlock(gameObjectToDrag, out pointsResult);

							if (resultScore == 0) {
								AudioManager.PlaySound(AudioManager.Instance().returned);
								iTween.Stop(gameObjectToDrag);
								gameObjectToDrag.transform.localScale = localScaleOriginal;
								gameObjectToDrag.transform.position = localPosOriginal;
							}
							else {
								AudioManager.PlaySound(AudioManager.Instance().drop);

								// Save last points
								lastPointsScored = pointsScored;

								float additionalTime = 0f;
								int additionalScores = 0;

								// Check add bonus extra points
								if (pointsResult > 0) {
									// HideAllCanClearHighlights is invoked 0.3 s before
									// Board.waitTime.
									Invoke("HideAllCanClearHighlights", (Board.waitTime - 0.3f));
									if (boardMono.CheckIsAllCleared()) {
										StartCoroutine(RunAnimationAddBonusPoints(0.5f));
										additionalTime += 2f;
										additionalScores = 1000;
									}
								}

								pointsScored += resultScore;

								// update text add point
								textPointsAdd.text = "+" + resultScore;

								textPointsAdd.gameObject.SetActive(true);
								// Set position
								textPointsAdd.transform.position = Camera.main.WorldToScreenPoint(gameObjectToDrag.transform.position);

								iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0f, 100f, 0f), "time", 0.3f, "easeType", iTween.EaseType.easeOutExpo));
								iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0f, -100f, 0f), "delay", 0.3f, "time", 0.4f, "easeType", iTween.EaseType.easeOutBack, "onComplete", "HideTextPoint", "onCompleteTarget", this.gameObject));

								pointsScored += additionalScores;

								pointsAnimDuration = 0.5f;
								// Run text point animation
								StartCoroutine(Utilities.CoroutineIncreasePoint(textPointsScored, pointsAnimDuration, lastPointsScored, pointsScored));

								// Calculate num hat to add
								int currentNumHatCompensate = pointsScored / 1000;
								if (currentNumHatCompensate > 0
									&& currentNumHatCompensate > currentNumHatAdded) {
									int numHatCompensateToAdd = currentNumHatCompensate - currentNumHatAdded;
									currentNumHatAdded = currentNumHatCompensate;
									gameData.numMagicHat += numHatCompensateToAdd;

									StartCoroutine(RunAnimationAddMagicHat(numHatCompensateToAdd, additionalTime + 0.5f));
								}

								if (pointsScored >= 1100) {
									DailyModeButton.UnlockDailyMode();
								}

								// Remove block
								blockList.GetComponent<BlockListHex>().RemoveBlock(gameObjectToDrag);

								// Save progress
								GameProgressHex savedProgress = GameProgressHex.GetGameProgress(this);
								SaveGameProgress(savedProgress);
							}
						}
						
						insideMagicHat = false;
						gameObjectToDrag = null;
						// Reset rotation
						iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);

						draggingMode = false;
					}

					CheckGameOVer();
				}
				break;
			}
		}
	}
	#endregion
	
	#region Input Action
	void MouseAction()
	{
		// The press sets isMoved even when nothing is hit, so the drag step still runs, but it
		// does nothing without a block.
		if (Input.GetMouseButtonDown(0)) {
			isMoved = true;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Starts a drag only when the raycast hits an object with BlockHex.
			if (Physics.Raycast(ray, out hit)) {
				gameObjectToDrag = hit.collider.gameObject;
				// Check if object has ClickableObject component
				if (gameObjectToDrag.GetComponent<BlockHex>()) {
                    // Any visible hint stops as soon as a block is picked up.
                    DisableBlockHint();

                    // Scale item
                    localScaleOriginal = gameObjectToDrag.transform.localScale;
					
					// Return pos
					localPosOriginal = gameObjectToDrag.GetComponent<BlockHex>().posInBlockList;
					gameObjectToDrag.GetComponent<BlockHex>().SetChildDragState();


                    // Recorded before the lift so the offset is taken from the block's resting
                    // spot.
                    dragObjectOriginal = gameObjectToDrag.transform.position;
					deltaVector = new Vector3(0f, gameObjectToDrag.GetComponent<BlockHex>().realBlockHeight * 0.5f + BoardHex.tileHeight);
					
					// Set automatic move Up
					dragToPoint = gameObjectToDrag.transform.position + deltaVector;
					
					// The block grows to 0.9 scale over 0.5 s while it is moved straight to the
					// lifted point.
					iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 0.5f);
					
					gameObjectToDrag.transform.position = dragToPoint;
					
					touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
					
					//calculate the offset
					offset = touchWorldPos - dragObjectOriginal;
					
					// Turned on last, once every value the drag step needs has been set.
					draggingMode = true;
				}
			}
		}
		
		//For a drag
		if (Input.GetMouseButton(0) && isMoved) {
			//the object is being dragged
			//if the object specified and the script is running
			if (gameObjectToDrag && gameObjectToDrag.GetComponent<BlockHex>() != null && draggingMode) {
				//Calculate a new position
				touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
				
				// Pointer minus offset gives the block's unlifted position; z is then dropped and
				// the lift added.
				v3Target = touchWorldPos - offset;
				
				gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;
				
                // Called on every move so the board can update its view of where the block would
                // land.
                board.GetComponent<BoardHex>().CheckBlockIsValid(gameObjectToDrag, true);
				
				// If magic hat contains the object then run animation scale small
				if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position)) {
					// The hat test uses the block's pivot point; the flag makes the shrink and the
					// wand tilt run only on entering, and the undo only on leaving.
					if (!insideMagicHat) {
						Debug.Log("Scale down");
						iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
						iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.5f, 0.2f);
						insideMagicHat = true;
					}
				}
				else {
					if (insideMagicHat) {
						Debug.Log("Scale up");
						iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 0.2f);
						iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);
						insideMagicHat = false;
					}
				}
			}
		}
		
		// Mouse up
		if (Input.GetMouseButtonUp(0)) {
			// Cleared first so no drag step runs after release, even if the handling below returns
			// early.
			isMoved = false;
			// Dragging
			if (gameObjectToDrag) {
                // Presses that hit a non-block collider skip all placement logic, but
                // CheckGameOVer still runs below.
                if (gameObjectToDrag.GetComponent<BlockHex>() != null) {
                    if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position)) {

                        // With no hats, the block goes back to its slot and the shop opens
                        // instead.
                        if (gameData.numMagicHat > 0) {
                            UsingMagicHat(gameObjectToDrag);
                        }
                        else {
                            gameObjectToDrag.transform.localScale = localScaleOriginal;
                            iTween.MoveTo(gameObjectToDrag, localPosOriginal, 0.2f);
                            ShowCanvasBuyMagicHat();
                        }
                    }
                    else {
                        int pointsResult = 0;

                        // Zero means the block could not be placed; pointsResult is the board's
                        // second result and gates the clear effects below.
                        int resultScore = board.GetComponent<BoardHex>().SetSelectedBlock(gameObjectToDrag, out pointsResult);

                        // iTween.Stop cancels the pick-up scale tween so the snap back to the slot
                        // and original scale holds.
                        if (resultScore == 0) {
                            AudioManager.PlaySound(AudioManager.Instance().returned);
                            iTween.Stop(gameObjectToDrag);
                            gameObjectToDrag.transform.localScale = localScaleOriginal;
                            gameObjectToDrag.transform.position = localPosOriginal;
                        }
                        else {
                            AudioManager.PlaySound(AudioManager.Instance().drop);

                            // update points

                            // Save last points
                            lastPointsScored = pointsScored;

                            // additionalTime pushes the hat popup back when the board-cleared
                            // popup plays first.
                            float additionalTime = 0f;
                            int additionalScores = 0;

                            // Check add bonus extra points
                            if (pointsResult > 0) {
                                Invoke("HideAllCanClearHighlights", (Board.waitTime - 0.3f));
                                // Clearing the whole board gives 1000 extra points and adds 2 s
                                // before any hat popup appears.
                                if (boardMono.CheckIsAllCleared()) {
                                    StartCoroutine(RunAnimationAddBonusPoints(0.5f));
                                    additionalTime += 2f;
                                    additionalScores = 1000;
                                }
                            }

                            // The base result is added before the bonus, so the floating "+N"
                            // shows only the placement points.
                            pointsScored += resultScore;

                            // update text add point
                            textPointsAdd.text = "+" + resultScore;

                            textPointsAdd.gameObject.SetActive(true);
                            // Set position
                            textPointsAdd.transform.position = Camera.main.WorldToScreenPoint(gameObjectToDrag.transform.position);

                            iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0f, 100f, 0f), "time", 0.3f, "easeType", iTween.EaseType.easeOutExpo));
                            iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0f, -100f, 0f), "delay", 0.3f, "time", 0.4f, "easeType", iTween.EaseType.easeOutBack, "onComplete", "HideTextPoint", "onCompleteTarget", this.gameObject));

                            // The bonus is added after the floating text was set up but before the
                            // count-up and hat checks.
                            pointsScored += additionalScores;

                            // The counter animates from lastPointsScored to the new total over 0.5
                            // s.
                            pointsAnimDuration = 0.5f;
                            // Run text point animation
                            StartCoroutine(Utilities.CoroutineIncreasePoint(textPointsScored, pointsAnimDuration, lastPointsScored, pointsScored));

                            // Calculate num hat to add
                            int currentNumHatCompensate = pointsScored / 1000;
                            // Each 1000-point step gives one hat, and a jump over several steps
                            // pays them all at once. E.g. 1950 plus a 1000 bonus gives 3050: 3
                            // minus the 1 already added gives 2 hats.
                            if (currentNumHatCompensate > 0
                                && currentNumHatCompensate > currentNumHatAdded) {
                                int numHatCompensateToAdd = currentNumHatCompensate - currentNumHatAdded;
                                currentNumHatAdded = currentNumHatCompensate;
                                gameData.numMagicHat += numHatCompensateToAdd;

                                StartCoroutine(RunAnimationAddMagicHat(numHatCompensateToAdd, additionalTime + 0.5f));
                            }

                            // Passing 1100 points unlocks daily mode; this is checked again on
                            // every later drop.
                            if (pointsScored >= 1100) {
                                DailyModeButton.UnlockDailyMode();
                            }

                            // Remove block
                            blockList.GetComponent<BlockListHex>().RemoveBlock(gameObjectToDrag);

                            // Save progress
                            GameProgressHex savedProgress = GameProgressHex.GetGameProgress(this);
                            // Saved after the block is removed so the stored block list matches
                            // the screen.
                            SaveGameProgress(savedProgress);
                        }
                    }
                    
                    // The drag state is cleared on both success and failure, and the wand is reset
                    // in either case.
                    insideMagicHat = false;
                    gameObjectToDrag = null;
                    // Reset rotation
                    iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);

                    draggingMode = false;
                }

                // Runs after every release, including failed drops, so a no-move board is caught
                // at once.
                CheckGameOVer();
            }
		}
	}
	#endregion
	
	#region no more move check
	// Popup to ask use hat
	public void NoMovesAndAskToContinue()
	{
		//If user has hat then do thing
		if (gameData.numMagicHat > 0) {
			
			// Show popup
	        UnityEngine.Events.UnityAction callback = () => {
				// The use-hat popup opens after any interstitial, using the same ad flow as
				// GameOver.
				Instantiate(canvasGameOverUseHatPrefab);
	        };
	
	        if (Application.platform == RuntimePlatform.Android) {
	
	            // Show interstitial ads chance random
	            if (Advertisements.Instance.IsInterstitialAvailable()) {
					Advertisements.Instance.ShowInterstitial(callback);
	            }
	            else {
	                callback();
	            }
	        }
	        else {
	            callback();
	        }
		}
		else // Show game over
		{
			// With no hats left there is nothing to offer, so the game ends with no bomb
			// explosion.
			GameOver(false);
		}
	}
	#endregion
	
	#region magic hat
	
	/// <summary>
	/// Moves the biggest block into the hat; the tween's oncomplete calls UsingMagicHat with that
	/// block, which spends the hat. With no hats it opens the shop.
	/// </summary>
	public void AutoUseOneMagicHat()
	{
		if (gameData.numMagicHat > 0) {

			UpdateNumMagicHatText();

			BlockListHex blockListMono = blockList.GetComponent<BlockListHex>();

			// Relies on the block list returning a block; the tween and callback both use it.
			GameObject biggestBlockObj = blockListMono.GetBiggestBlockObj();
            //First run iTween to slowly move to point
            iTween.MoveTo(biggestBlockObj, iTween.Hash("position", magicHat.transform.position, "time", 1f, "oncomplete", "UsingMagicHat", "oncompletetarget", this.gameObject, "oncompleteparams", biggestBlockObj));
            
            //Auto Call UsingMagicHat when run iTween done            
			iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
		}
		else {
			ShowCanvasBuyMagicHat();
		}
	}
	
	/// <summary>
	/// Spends one hat (never going below zero), swaps the block for a small one, saves, and levels
	/// the wand. It is called from a drop in the hat and from the AutoUseOneMagicHat tween.
	/// </summary>
	private void UsingMagicHat(GameObject blockObj)
	{
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);
        gameData.numMagicHat--;
        if (gameData.numMagicHat < 0) {
			gameData.numMagicHat = 0;
		}
		UpdateNumMagicHatText();
		particleMagicHatApply.GetComponent<ParticleSystem>().Play();
		
		// The block list does the swap; saving follows so the stored list holds the small block.
		blockList.GetComponent<BlockListHex>().ReplaceBlockWithSmallBlock(blockObj);

        // Save progress
        GameProgressHex savedProgress = GameProgressHex.GetGameProgress(this);
        SaveGameProgress(savedProgress);

        // Reset rotation
        if (magicWandParent) {
			iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);
		}
	}
	
	#endregion
    
	#region add points ani
	/// <summary>
	/// oncomplete target of the floating "+N" fall tween.
	/// </summary>
	private void HideTextPoint()
	{
        textPointsAdd.gameObject.SetActive(false);
    }
    #endregion
    
    #region Hint Methods
    /// <summary>
    /// Hides the hint animation.
    /// </summary>
    public void DisableBlockHint()
    {
        // The timer resets on every call, so calling this on each pick-up restarts the 10 s idle
        // count.
        hintTime = 0f;
        // The animation is stopped only if it was actually started, using the scale saved when it
        // began.
        if (blockHint && isShowHint) {
            blockHint.GetComponent<BlockHex>().StopRunHintAnimation(blockHintScale);
            isShowHint = false;
        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// Shows the "+N hats" popup after delayTime (0.5 s, or 2.5 s after a board clear), then flies
    /// it to the hat icon. The hat count was already raised by the caller; the label changes only
    /// when DidRunAnimationAddMagicHat runs.
    /// </summary>
    IEnumerator RunAnimationAddMagicHat(int numHat, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        
        // Input is blocked only after the delay, so the player can still act during the wait.
        isRunningAddMagicHatEffect = true;

        AudioManager.PlaySound(AudioManager.Instance().collapseLevel3_2[0]);
        GameObject panelNumHatAddPrefab = Resources.Load("Prefab/PopupMagicHatAdd") as GameObject;
        panelNumHatAdd = Instantiate(panelNumHatAddPrefab);
        panelNumHatAdd.gameObject.SetActive(true);
        panelNumHatAdd.transform.localScale = Vector3.one;
        MagicHatAdd panelNumHatAddMono = panelNumHatAdd.GetComponent<MagicHatAdd>();
        panelNumHatAddMono.textNumHat.text = "+" + numHat.ToString();

        // Rounds down to the step reached: 3050 gives "Reached 3000".
        panelNumHatAddMono.textMessage.text = "Reached " + (pointsScored / 1000) * 1000;

		panelNumHatAdd.transform.position = Vector3.zero;
        panelNumHatAdd.transform.localScale = Vector3.zero;
        iTween.ScaleTo(panelNumHatAdd.gameObject, iTween.Hash("scale", Vector3.one, "time", 1f, "easeType", iTween.EaseType.easeOutElastic));
        // After 1.6 s the popup moves to the hat over 0.5 s while shrinking to 0.1, and both
        // tweens end together.
        iTween.MoveTo(panelNumHatAdd.gameObject, iTween.Hash("position", magicHat.transform.position, "delay", 1.6f, "time", 0.5f, "easeType", iTween.EaseType.easeInSine, "onComplete", "DidRunAnimationAddMagicHat", "onCompleteTarget", this.gameObject));
        iTween.ScaleTo(panelNumHatAdd.gameObject, iTween.Hash("scale", Vector3.one * 0.1f, "delay", 1.6f, "time", 0.5f));
    }

    /// <summary>
    /// Runs when the popup reaches the hat: it destroys the popup, shows the new count with a pop,
    /// and lets input through again.
    /// </summary>
    private void DidRunAnimationAddMagicHat()
    {
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);
        iTween.ScaleFrom(textNumMagicHat.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "delay", 0f, "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));
        Destroy(panelNumHatAdd);
		UpdateNumMagicHatText();
		particleMagicHatApply.GetComponent<ParticleSystem>().Play();

        isRunningAddMagicHatEffect = false;
	}

    /// <summary>
    /// Unlike the hat popup, this blocks input at once, before its delay, so no move lands while
    /// the bonus is shown.
    /// </summary>
    IEnumerator RunAnimationAddBonusPoints(float delayTime)
    {
        isRunningAddMagicHatEffect = true;
        yield return new WaitForSeconds(delayTime);

        GameObject panelBoardClearedPrefab = Resources.Load("Prefab/PopupBoardClearedBonus") as GameObject;
        panelBoardCleared = Instantiate(panelBoardClearedPrefab);
        iTween.ScaleFrom(panelBoardCleared.gameObject, iTween.Hash("scale", Vector3.zero, "time", 1f, "easeType", iTween.EaseType.easeOutElastic));
        // The popup grows in over 1 s, shrinks away after 1.6 s, and then calls
        // DidRunAnimationAddBonusPoints.
        iTween.ScaleTo(panelBoardCleared.gameObject, iTween.Hash("scale", Vector3.zero, "delay", 1.6f, "time", 0.5f, "onComplete", "DidRunAnimationAddBonusPoints", "onCompleteTarget", this.gameObject));
    }

    private void DidRunAnimationAddBonusPoints()
    {
        // Input stays blocked while a hat popup still exists; destroyed Unity objects compare
        // equal to null.
        isRunningAddMagicHatEffect = panelNumHatAdd != null;
        Destroy(panelBoardCleared);
    }
    #endregion

    #region GameOver
    /// <summary>
    /// Checks the state of the game over.
    /// </summary>
    public void CheckGameOVer()
    {
        // Runs only while Playing, so it does nothing during pause or after game over.
        if (gameState == GameController.GameState.Playing) {
            // The block found is kept as the hint block; null means no block fits anywhere.
            blockHint = board.GetComponent<BoardHex>().CheckGameOver();
            if (!blockHint) {
                AudioManager.PlaySound(AudioManager.Instance().outOfMove);
                NoMovesAndAskToContinue();
            }
        }
    }
    #endregion
    #region Event of Application
    /// <summary>
    /// Intentionally empty handler; progress is already saved after each move.
    /// </summary>
    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// When the app resumes mid-drag, the held block goes straight back to its slot and scale
    /// because the release was never seen.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false) {
            if (draggingMode) {


                // Stop it movement
                iTween.Stop(gameObjectToDrag);
                gameObjectToDrag.transform.localScale = localScaleOriginal;
                gameObjectToDrag.transform.position = localPosOriginal;
                draggingMode = false;
            }
        }
    }

    /// <summary>
    /// Clears the static reference so nothing reaches a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        sharedGameController = null;
    }
    #endregion
    #endregion
}
