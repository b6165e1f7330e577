/*
 * Runs one play session of a block-placing puzzle. Start restores or creates the board and the
 * tray of blocks and sets up the chosen mode; Update then forwards pointer input to MouseAction
 * only while the static gameState is Playing. A drag lifts a block above the pointer and asks the
 * Board whether it fits. On release the block is placed, handed to the magic hat, or snapped back
 * to the tray. A placement goes through SelectDragBlock, which scores it, awards hats, saves
 * progress and calls CheckGameOver. Many steps are chained through iTween completion callbacks and
 * Invoke, which find their targets by method name, so those methods must keep their names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Mode values are cast to int for the tutorial PlayerPrefs key in Start, so the numbering
    /// (None -1, then CanRotate 0 through DailyMode 5) decides which stored flag each mode reads;
    /// reordering members changes those keys.
    /// </summary>
    public enum GameMode
    {
        None=-1,
        CanRotate,
        Classic,
        Bomb,
        Hard,
        DoubleCross,
        DailyMode,
    }

	/// <summary>
	/// Static, so it is shared across instances. Start copies it into the Board and branches on it
	/// to load prefabs, drop the hat or start the daily countdown, so it must be set before this
	/// component starts.
	/// </summary>
	public static GameMode gameMode = GameMode.Classic;
    /// <summary>
    /// Set in Start to Board.matrixWidth minus VersionConfig.DELTA_SIZE.
    /// </summary>
    static public int bestScoreIndex;

    #region data
    /// <summary>
    /// Shared game data from GameData.GetSharedGamedata(); this class reads and writes its hat
    /// count and per-mode best scores directly.
    /// </summary>
    GameData gameData;
    public enum GameState
    {
        Playing,
        Pause,
        GameOver
    }
    #endregion

    #region prefabs
    public Button buttonChangeSkin;
    public GameObject canvasTutorialDoubleCrossPrefab;
    public GameObject canvasButtonDoubleCrossTutorial;
    public GameObject canvasPausePrefab;
    public GameObject canvasMagicHatShopPrefab;
    public GameObject canvasMagicHatTutorialPrefab;
    public GameObject canvasGameOverPrefab;
    public GameObject canvasGameOverUseHatPrefab;
    public GameObject canvasGameOverWatchVideoPrefab;
    /// <summary>
    /// Instance created by GameOver, kept so its CanvasGameOver component can be given the bomb
    /// flag.
    /// </summary>
    private GameObject canvasGameOver;
    public GameObject bombPrefab;
    public GameObject messageDailyModeRulePrefab;
    public GameObject messageDailyModeBeginPrefab;
    public GameObject messageDailyModeAllClearedPrefab;
    public GameObject messageDailyModeTimeUpPrefab;
    public GameObject messageDailyModeNoMovesPrefab;
    public GameObject canvasTime;
    public Text textTime;
    #endregion


    #region Board
    public GameObject board;
    public GameObject boardUI;
    public GameObject blockList;
    public GameObject blockPrefab;

    public GameObject magicHat;
    /// <summary>
    /// Its BoxCollider2D bounds are the drop zone for the magic hat; only the bounds are used, not
    /// collisions.
    /// </summary>
    public GameObject hatBounds;
    public GameObject hatPosition;
    /// <summary>
    /// Tilted to 25 degrees while a block is over the hat or flying to it, and turned back to 0
    /// afterwards.
    /// </summary>
    public GameObject magicWandParent;
    public GameObject particleMagicHatApply;

    public GameObject scoreboard;
    public Button[] buttonRotates;

    private GameObject panelNumHatAdd;
    public Text       textNumMagicHat;
    public Text       textPointsAdd;
    public Text       textPointsScored;
    public Text       textBestScore;

    public Canvas     mainCanvas;
    public Canvas     bombCanvas;
    

    /// <summary>
    /// Running score. It is restored from saved progress, raised by SelectDragBlock outside daily
    /// mode, compared with the mode's best in GameOver, and reset by RestartGame.
    /// </summary>
    public int        pointsScored;
    /// <summary>
    /// Score before the latest placement; used as the start value of the count-up animation.
    /// </summary>
    private int       lastPointsScored;
    private float     pointsAnimDuration;

    /// <summary>
    /// Number of thousand-point marks already rewarded with a hat. For example, at 2350 points it
    /// is 2, so only reaching 3000 earns the next hat.
    /// </summary>
    private int       currentNumHatAdded;
    /// <summary>
    /// Result of the last CheckBlockIsValid call during the drag. The release code reads it and
    /// then resets it to false.
    /// </summary>
    private bool      canFill = false;
    /// <summary>
    /// True while the dragged block is inside hatBounds. The shrink and wand tilt therefore run
    /// once on entry and are undone once on exit, instead of every frame.
    /// </summary>
    private bool      insideMagicHat = false;
    /// <summary>
    /// While either flag is true, MouseAction and TouchAction return at once, blocking drags and
    /// hints. The second flag is shared by the hat-reward popup and the board-cleared popup.
    /// </summary>
    private bool      isRunningEffect;
    private bool      isRunningAddMagicHatEffect;
    #endregion

    #region DragObject
    /// <summary>
    /// Whatever collider the last press hit. The drag code acts on it only when it has a Block
    /// component, and PauseGame refuses to pause while it is set.
    /// </summary>
    private GameObject gameObjectToDrag;
    private GameObject selectedBlock;
    private GameObject panelBoardCleared;
    private bool      draggingMode;
    /// <summary>
    /// offset is the press point minus the block's position, so the block keeps the same grip point
    /// while following the pointer.
    /// </summary>
    private Vector3   offset, v3Target;
    private Vector3   touchWorldPos;
    private Vector3   dragObjectOriginal;
    /// <summary>
    /// Scale and tray slot recorded at press, used to put a rejected or unplaced block back.
    /// </summary>
    private Vector3   localScaleOriginal, localPosOriginal;
    private Vector3   dragToPoint;
    /// <summary>
    /// Lift added above the pointer while dragging. Each press replaces it with max(0.75 ×
    /// blockHeight, 1) on the y axis.
    /// </summary>
    private Vector3   deltaVector = new Vector3(0, 1f, 0); 
    #endregion

    #region Hint
    /// <summary>
    /// Seconds of idle time since the last reset; the hint is tried when this reaches 10.
    /// </summary>
    private float     hintTime;
    private GameObject blockHint;
    /// <summary>
    /// Block scale captured before the hint animation starts; it is passed back to
    /// StopRunHintAnimation to restore the block.
    /// </summary>
    private Vector3   blockHintScale = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Set once a hint attempt has run, even when no block was found, so the search is not repeated
    /// every frame.
    /// </summary>
    private bool      isShowHint;
    private RaycastHit hit;
    #endregion

    /// <summary>
    /// Set on press and cleared on release; the held-button branch moves the block only while it is
    /// true.
    /// </summary>
    private bool      isMoved;
    /// <summary>
    /// Board component of board, fetched in Start. Every placement, validity check and move search
    /// goes through it.
    /// </summary>
    private Board boardMono;

    private float admobHeight;

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the controller starts and after
    /// it is destroyed.
    /// </summary>
    public static GameController sharedGameController;
    /// <summary>
    /// Gates Update: only Playing lets input and the daily countdown run. PauseGame and the start
    /// of daily mode set Pause. GameOver and the daily win check set GameOver.
    /// </summary>
    public static GameState gameState;

    /// <summary>
    /// Daily-mode time limit in seconds, reduced by Time.deltaTime in Update.
    /// </summary>
    private float timeCountdown = 90;
    /// <summary>
    /// Next whole second at which the countdown tick plays, counting down from 10.
    /// </summary>
    private int tenCountdown = 10;

    private Bounds cameraBounds;

    /// <summary>
    /// Order matters here. Prefabs and mode setup come first. gameData is loaded before the text
    /// updates and the tutorial key. boardMono is fetched before saved progress is restored into
    /// it.
    /// </summary>
    void Start () {

        // With a colour background, the scene's background object and the board UI are hidden and
        // the theme is applied instead.
        if(VersionConfig.USING_COLOR_BACKGROUND)
        {
            GameObject backgroundObject = GameObject.Find("background");
            if (backgroundObject)
            {
                backgroundObject.SetActive(false);
            }
            ThemeModeController.UpdateThemMode();
            boardUI.SetActive(false);
        }

        // Prefabs not assigned in the Inspector are loaded from Resources by path; assigned ones
        // are kept.
        if (!canvasPausePrefab)
        {
            canvasPausePrefab = Resources.Load<GameObject>("Prefab/CanvasPause");
        }
        if (!canvasMagicHatShopPrefab)
        {
            canvasMagicHatShopPrefab = Resources.Load<GameObject>("Prefab/CanvasBuyMagicHat");
        }
        if (!canvasGameOverPrefab)
        {
            canvasGameOverPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOver");
        }
        if (!canvasGameOverUseHatPrefab)
        {
            canvasGameOverUseHatPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOverUseHat");
        }
        if (!canvasGameOverWatchVideoPrefab)
        {
            canvasGameOverWatchVideoPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOverWatchVideo");
        }
        if (!canvasMagicHatTutorialPrefab)
        {
            canvasMagicHatTutorialPrefab = Resources.Load<GameObject>("Prefab/CanvasMagicHatTutorial");
        }
        // Daily-mode message prefabs always come from Resources, replacing any Inspector values.
        if (gameMode == GameMode.DailyMode)
        {
            messageDailyModeRulePrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeRule");
            messageDailyModeBeginPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeBegin");
            messageDailyModeAllClearedPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeAllCleared");
            messageDailyModeTimeUpPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeTimeUp");
            messageDailyModeNoMovesPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeNoMoves");
        }
        else if (gameMode == GameMode.DoubleCross)
        {
            // Setting magicHat to null makes every later if (magicHat) check false, which switches
            // off the hat drop zone and hat rewards. CheckGameOver also ends double cross directly
            // instead of offering a hat.
            if (buttonChangeSkin != null)
                buttonChangeSkin.gameObject.SetActive(false);
            magicHat.SetActive(false);
            canvasButtonDoubleCrossTutorial.SetActive(true);
            magicHat = null;
        }

        bestScoreIndex = Board.matrixWidth - VersionConfig.DELTA_SIZE;

        gameData          = GameData.GetSharedGamedata();        
        gameState         = GameState.Playing;
        sharedGameController = this;

        UpdateBestScoreText();
        UpdateNumMagicHatText();

        float delayTime = 0f;
        boardMono = board.GetComponent<Board>();
        boardMono.gameMode = gameMode;

        GameProgress1010 savedData = ProgressData.GetGameProgress1010();
        // Saved progress is restored only when its matrix width equals the current board width. A
        // save for another size is ignored and a fresh board and tray are created.
        if (savedData != null && savedData.matrix.GetLength(0) == Board.matrixWidth)
        {
            boardMono.InitBoard(delayTime, savedData.matrix);
            boardMono.bombGenerateCount = savedData.bombGenerateCount;
            blockList.GetComponent<BlockList>().RandomBlocks(savedData.blockList);
            pointsScored        = savedData.pointsScored;
            // Hats already earned by the restored score count as paid; for example, a restored
            // 2350 gives 2, so a reload does not award them again.
            currentNumHatAdded = pointsScored / 1000;

            UpdatePointsScoredText();
            // The restored position may have no moves left, so it is checked at once.
            CheckGameOver();
        }
        else
        {
            boardMono.InitBoard(delayTime, null);
            blockList.GetComponent<BlockList>().RandomBlocks(null);
        }

        // Daily mode starts paused, so input and the timer wait until the begin message calls
        // StartGameDailyMode. With delayTime 0, the rule message runs from 0 to 2 s, the begin
        // message from 2 to 4 s, and ice tiles are placed at 2.5 s.
        if (gameMode == GameMode.DailyMode)
        {
            gameState = GameState.Pause;
            scoreboard.SetActive(false);
            canvasTime.SetActive(true);

            GameObject messageObject = Instantiate(messageDailyModeRulePrefab);
            // The returned time is when this message has left the screen, and it becomes the next
            // message's delay.
            delayTime = ShowMessageDailyMode(messageObject, delayTime, null);

            GameObject messageObject2 = Instantiate(messageDailyModeBeginPrefab);
            ShowMessageDailyMode(messageObject2, delayTime, "StartGameDailyMode");

            boardMono.RandomIces(delayTime + 0.5f);
        }
        // The key joins the mode number and the text of isHex, so each mode and board shape has
        // its own flag. The tutorial shows only when the stored value is 1, and the flag is then
        // set to 0.
        string tutorialKeyName = "ShowTutorial" +(int) gameMode + gameData.isHex;

        if (PlayerPrefs.GetInt(tutorialKeyName) == 1)
        {
            if(gameMode == GameMode.DoubleCross)
            {
                ButtonTurorialDoubleCross();
            }
            else if (gameMode != GameMode.Classic && gameMode != GameMode.DailyMode)
            {
                Instantiate(GlobalServices.shareInstance.canvasTutorialPrefab);
            }
            PlayerPrefs.SetInt(tutorialKeyName, 0);
        }
        GlobalServices.shareInstance.LogPlayOneGame(gameData.isHex, gameMode);

        

    }

    /// <summary>
    /// iTween completion target for the begin message: it unpauses play and removes the message.
    /// </summary>
    void StartGameDailyMode(GameObject messageObject)
    {
        gameState = GameState.Playing;
        Destroy(messageObject);
    }

    /// <summary>
    /// Offsets are half the view width plus half the message width, so the message starts and ends
    /// just off screen. It sits at the left offset, slides to the centre, holds for one second,
    /// then slides out to the right and calls callback, or DestroyMessage, with itself. The return
    /// value is delayTime + 2, when the exit ends.
    /// </summary>
    private float ShowMessageDailyMode(GameObject messageObject, float delayTime, string callback)
    {
        string callStr = callback == null ? "DestroyMessage" : callback;
        Bounds bound = Utilities.OrthographicBounds();

        RectTransform rt = messageObject.GetComponent<RectTransform>();
        var endPosition = messageObject.transform.position;
        var startPosition = endPosition;
        startPosition.x += (bound.size.x + rt.rect.size.x) / 2;
        endPosition.x -= (bound.size.x + rt.rect.size.x) / 2;

        messageObject.transform.position = endPosition;

        iTween.MoveTo(messageObject, iTween.Hash("position", Vector3.zero, "time", 0.5f, "delay", delayTime, "easeType", iTween.EaseType.easeOutBack));
        // The exit starts after the 0.5 s entry and the 1 s hold, and ends at the time this method
        // returns.
        iTween.MoveTo(messageObject, iTween.Hash("position", startPosition, "time", 0.5f, "delay", delayTime + 0.5f + 1, "easeType", iTween.EaseType.easeInBack
            , "oncompletetarget", gameObject, "oncomplete", callStr, "oncompleteparams", messageObject));

        return delayTime + 0.5f + 1 + 0.5f;
    }

    /// <summary>
    /// Waits delayTime, then drops a message from above the view to the centre in 0.5 s. iTween
    /// then calls the won or game-over delay method. The sound plays when the slide starts, not
    /// when it ends.
    /// </summary>
    IEnumerator ShowMessageGameOver(GameObject messagePrefab, bool isWin, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        GameObject messageObject = Instantiate(messagePrefab);
        string callbackFunc = isWin ? "ShowPanelDailyModeWonDelay" : "ShowPanelDailyModeGameOverDelay";

        Bounds bound = Utilities.OrthographicBounds();
        RectTransform rt = messageObject.GetComponent<RectTransform>();
        var endPosition = messageObject.transform.position;
        endPosition.y += (bound.size.y + rt.rect.size.y) / 2;
        messageObject.transform.position = endPosition;
        iTween.MoveTo(messageObject, iTween.Hash("position", Vector3.zero, "time", 0.5f
            , "oncompletetarget", gameObject, "oncomplete", callbackFunc, "oncompleteparams", messageObject));

        

        if (isWin)
        {
            AudioManager.PlaySound(AudioManager.Instance().iceClearedAll);
        }
        else
        {
            AudioManager.PlaySound(AudioManager.Instance().outOfMove);
        }
    }

    void DestroyMessage(GameObject messageObject)
    {
        Destroy(messageObject);
    }

    /// <summary>
    /// The message iTween passes in is not used; the panel is opened by Invoke one second later.
    /// </summary>
    void ShowPanelDailyModeWonDelay(GameObject messageObject)
    {
        Invoke("ShowPanelDailyModeWon", 1f);
    }

    void ShowPanelDailyModeWon()
    {
        var gameOver = Resources.Load<GameObject>("Prefab/CanvasGameOverDailyModeWon");
        Instantiate(gameOver);
    }

    void ShowPanelDailyModeGameOverDelay(GameObject messageObject)
    {
        Invoke("ShowPanelDailyModeGameOver", 1f);
    }

    void ShowPanelDailyModeGameOver()
    {
        var gameOver = Resources.Load<GameObject>("Prefab/CanvasGameOverDailyMode");
        Instantiate(gameOver);
    }

    void Layout()
    {
    }

    /// <summary>
    /// Saves the snapshot built by GetGameProgressBlockListOnly into the same ProgressData store
    /// that Start reads back.
    /// </summary>
    public void SaveBlockList()
    {
        GameProgress1010 gameProgress = GameProgress1010.GetGameProgressBlockListOnly(this);
        ProgressData.SaveGameProgress1010(gameProgress);
    }

    public void ShowCanvasBuyMagicHat()
    {
        Instantiate(canvasMagicHatShopPrefab);
    }

    /// <summary>
    /// Adds three hats to the shared game data and refreshes the counter text.
    /// </summary>
    public void BuyMagicHat()
    {
        gameData.numMagicHat  += 3;        
        UpdateNumMagicHatText();
    }

    /// <summary>
    /// Grants the hat reward only when param is true; false does nothing.
    /// </summary>
    public void CallbackVideo(bool param)
    {
        if (param)
        {
            BuyMagicHat();
        }
    }

    /// <summary>
    /// Saving null clears stored progress, so the next Start builds a fresh board.
    /// currentNumHatAdded returns to 0, so hats are earned again from the first thousand.
    /// </summary>
    public void RestartGame()
    {
        isRunningEffect    = false;
        isRunningAddMagicHatEffect  = false;
        ProgressData.SaveGameProgress1010(null);
        currentNumHatAdded = 0;

        pointsScored       = 0;
        UpdateNumMagicHatText();
        UpdatePointsScoredText();
        UpdateBestScoreText();
        bombCanvas.gameObject.SetActive(true);
        boardMono.Reset();
        DisableBlockHint();
        blockList.GetComponent<BlockList>().Reset();

        gameState          = GameState.Playing;
        GlobalServices.shareInstance.LogPlayOneGame(gameData.isHex, gameMode);
    }

    /// <summary>
    /// Pausing is refused while a press holds an object, so a picked-up block is never left frozen
    /// at the pointer.
    /// </summary>
    public void PauseGame()
    {
        if (gameObjectToDrag != null)
            return;

        gameState = GameState.Pause;
        Instantiate(canvasPausePrefab);
    }

    private void UpdateNumMagicHatText()
    {
        textNumMagicHat.text = gameData.numMagicHat.ToString();
    }

    private void UpdatePointsScoredText()
    {
        textPointsScored.text = pointsScored.ToString();
    }

    /// <summary>
    /// None, Classic and DailyMode all fall through to gameData.bestScored.
    /// </summary>
    private void UpdateBestScoreText()
    {
        if (gameMode == GameMode.Hard)
        {
            textBestScore.text = gameData.bestScoredHard.ToString();
        }
        else if (gameMode == GameMode.CanRotate)
        {
            textBestScore.text = gameData.bestScoredRotate.ToString();
        }
        else if (gameMode == GameMode.Bomb)
        {
            textBestScore.text = gameData.bestScoredBomb.ToString();
        }
        else if (gameMode == GameMode.DoubleCross)
        {
            textBestScore.text = gameData.bestScoredDoubleCross.ToString();
        }
        else
        {
            textBestScore.text = gameData.bestScored.ToString();
        }
    }

    /// <summary>
    /// With at least one hat the continue canvas is offered; with none the game ends at once.
    /// </summary>
    public void NoMovesAndAskToContinue()
    {
        if (gameData.numMagicHat > 0)
        {
            Instantiate(canvasGameOverUseHatPrefab);
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// Daily mode only shows the time-up or no-moves message and leaves the save and best scores
    /// untouched. Other modes clear the save, keep the higher of the score and the mode's best, and
    /// open the game-over canvas. Update passes true when the daily clock runs out, so bombExploded
    /// also serves as the time-up flag.
    /// </summary>
    public void GameOver(bool bombExploded = false)
    {
        gameState  = GameState.GameOver;
        if (gameMode == GameMode.DailyMode)
        {
            CanvasGameOverDailyMode.isTimeUp = bombExploded;
            GameObject messageObject = (bombExploded)
                ? messageDailyModeTimeUpPrefab : messageDailyModeNoMovesPrefab;

            StartCoroutine(ShowMessageGameOver(messageObject, false, 0));
        }
        else
        {
            ProgressData.SaveGameProgress1010(null);
            if (gameMode == GameMode.CanRotate)
            {
                if (pointsScored > gameData.bestScoredRotate)
                {
                    gameData.bestScoredRotate = pointsScored;
                }
            }
            else if (gameMode == GameMode.Hard)
            {
                if (pointsScored > gameData.bestScoredHard)
                {
                    gameData.bestScoredHard = pointsScored;
                }
            }
            else if (gameMode == GameMode.Bomb)
            {
                if (pointsScored > gameData.bestScoredBomb)
                {
                    gameData.bestScoredBomb = pointsScored;
                }
            }
            else if (gameMode == GameMode.DoubleCross)
            {
                if (pointsScored > gameData.bestScoredDoubleCross)
                {
                    gameData.bestScoredDoubleCross = pointsScored;
                }
            }
            else
        {
                if (pointsScored > gameData.bestScored)
                {
                    gameData.bestScored = pointsScored;
                }
            }

            // post scores to leaderboard
            if (Social.localUser.authenticated && !PlayerPrefs.HasKey("PostedAllScores"))
            {
                GameData.PostAllScoresToLeaderboard();
                // The PlayerPrefs key limits the full leaderboard post to one time after sign-in;
                // later games skip it while the key exists.
                PlayerPrefs.SetInt("PostedAllScores", 1);
            }

            canvasGameOver = Instantiate(canvasGameOverPrefab);
            CanvasGameOver canvasMono = canvasGameOver.GetComponent<CanvasGameOver>();
            // The bomb flag on the canvas is true only in Bomb mode, even if a caller passes true
            // in another mode.
            canvasMono.isBombExplode = gameMode == GameMode.Bomb && bombExploded;
            GlobalServices.shareInstance.LogFinishOneGame(gameData.isHex, gameMode);
        }
    }

    /// <summary>
    /// Moves the theme to its next skin, then redraws both board and tray so they match.
    /// </summary>
    public void ChangeToNextSkin()
    {        
        ThemeModeController.ToNextSkin();
        UpdateSkin();
    }

    public void UpdateSkin()
    {
        boardMono.UpdateSkin();
        blockList.GetComponent<BlockList>().UpdateSkin();
    }

	/// <summary>
	/// Nothing runs while paused or over, so the daily clock also stops during a pause. The shown
	/// time is the rounded remainder as mm:ss; for example, 75.4 s rounds to 75 and shows 01:15.
	/// </summary>
	void Update () {
        if(gameState == GameState.GameOver || gameState == GameState.Pause)
        {
            return;
        }
        if(gameMode == GameMode.DailyMode)
        {
            timeCountdown -= Time.deltaTime;
            int round = Mathf.RoundToInt(timeCountdown);
            if (timeCountdown > 0)
            {
                textTime.text = (round / 60).ToString().PadLeft(2, '0') + ":" + (round % 60).ToString().PadLeft(2, '0');

                // A tick plays when the rounded time equals tenCountdown, which then drops by one.
                // Ticks therefore fall on 10, 9 and so on down to 0.
                if (Mathf.RoundToInt(timeCountdown) == tenCountdown)
                {
                    tenCountdown--;
                    AudioManager.PlaySound(AudioManager.Instance().clockCountDown);
                }
                MouseAction();
            }
            else
            {
                // GameOver(true) sets GameOver, so Update stops here and the time-up message runs
                // once.
                GameOver(true);
            }
        }
        else
        {
            MouseAction();
        }

        
    }

    /// <summary>
    /// Treats the pointer as one drag gesture. A press picks up a tray block, holding moves it and
    /// updates fit and hat feedback, and release places it, feeds it to the hat, or returns it.
    /// </summary>
    private void MouseAction()
    {
        if (isRunningEffect || isRunningAddMagicHatEffect)
            return;

        // After 10 s without a drag, boardMono.CheckGameOver supplies a block that still fits, and
        // that block plays a hint animation. The same call returns null when no moves remain.
        if (draggingMode == false && isShowHint == false)
        {
            hintTime += Time.deltaTime;
            if (hintTime >= 10f)
            {
                if (blockHint == null)
                {
                    blockHint = boardMono.CheckGameOver();
                }

                if (blockHint != null)
                {
                    blockHintScale = blockHint.transform.localScale;
                    blockHint.GetComponent<Block>().RunHintAnimation(blockHintScale);
                }

                isShowHint = true;

            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            isMoved = true;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);       
            
            // The raycast uses 3D physics, so pickable blocks need 3D colliders; the hat zone uses
            // a 2D collider only for its bounds.
            if (Physics.Raycast(ray, out hit))
            {
                gameObjectToDrag = hit.collider.gameObject;
                if (gameObjectToDrag.GetComponent<Block>())
                {
                    iTween.Stop(gameObjectToDrag);
                    DisableBlockHint();
                    // Scale and tray slot are stored before the block is shrunk to 0.9 and lifted,
                    // so a rejected drop can restore them.
                    localScaleOriginal = gameObjectToDrag.transform.localScale;
                    localPosOriginal = gameObjectToDrag.GetComponent<Block>().posInBlockList;

                    dragObjectOriginal = gameObjectToDrag.transform.position;
                    gameObjectToDrag.GetComponent<Block>().SetChildDragState();

                    touchWorldPos = Camera.main.ScreenToWorldPoint(
                        new Vector3(Input.mousePosition.x, Input.mousePosition.y));

                    offset = (touchWorldPos - dragObjectOriginal);
                    draggingMode = true;

                    // The lift is 75% of the block height but at least 1. For example, height 3
                    // gives 2.25 and height 1 gives 1, and the block sits that far above the
                    // pointer.
                    deltaVector = new Vector3(0f, Mathf.Max(
                        gameObjectToDrag.GetComponent<Block>().blockHeight * 0.75f, 1));
                    Debug.Log("delta " + gameObjectToDrag.GetComponent<Block>().blockHeight);
                    dragToPoint = gameObjectToDrag.transform.position + deltaVector;

                    gameObjectToDrag.transform.localScale = Vector3.one * 0.9f;
                    gameObjectToDrag.transform.position = dragToPoint;
                }
            }            
        }

        if (Input.GetMouseButton(0))
        {
            if (isMoved && gameObjectToDrag && gameObjectToDrag.GetComponent<Block>() != null && draggingMode)
            {
                touchWorldPos = Camera.main.ScreenToWorldPoint(
                    new Vector3(Input.mousePosition.x, Input.mousePosition.y));
                v3Target = touchWorldPos - offset;
                // z is dropped to 0 and the lift is added back, so the block follows the pointer
                // at the fixed offset and height.
                gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;

                //if user is drag block to checking left or right, highlight row or cols which can to continue clear
                canFill = boardMono.CheckBlockIsValid(gameObjectToDrag, true);
                // Double cross highlights the rows and columns this drop would complete, and
                // clears the highlights when the spot is invalid.
                if (gameMode == GameMode.DoubleCross)
                {
                    if(canFill)
                    {
                        var rows = boardMono.CheckBlockWillFillAnyRows(gameObjectToDrag);
                        var cols = boardMono.CheckBlockWillFillAnyColumns(gameObjectToDrag);
                        boardMono.HighlightRowsAndColsCanClear(rows, cols);
                    }
                    else
                    {
                        boardMono.HideAllCanClearHighlights();
                    }
                }

                if (magicHat)
                {                    
                    // The block's centre position is tested against the hat's 2D box bounds.
                    if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position))
                    {
                        if (!insideMagicHat)
                        {
                            Debug.Log("Scale down");
                            insideMagicHat = true;
                            iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.5f, 0.2f);
                            iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
                        }
                    }
                    else
                    {
                        if(insideMagicHat)
                        {
                            Debug.Log("Scale up");
                            // Leaving the zone brings the block back to the drag scale of 0.9 over
                            // one second.
                            iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 1);
                            iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0), 0.5f);
                            insideMagicHat = false;
                        }
                        
                    }
                }                
            }            
        }        

        // The hat zone is checked before a valid board spot, so a block released over the hat is
        // never placed on the board.
        if (Input.GetMouseButtonUp(0))
        {
            isMoved = false;
            if (gameObjectToDrag && gameObjectToDrag.GetComponent<Block>() != null)
            {
                if(magicHat)
                {
                    if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position))                    
                    {
                        
                        if (gameData.numMagicHat > 0)
                        {
                            UsingMagicHat(gameObjectToDrag);
                        }
                        else
                        {
                            // Without hats, the block slides back to its tray slot and the shop
                            // opens.
                            gameObjectToDrag.transform.localScale = localScaleOriginal;
                            iTween.MoveTo(gameObjectToDrag, localPosOriginal, 0.2f);
                            ShowCanvasBuyMagicHat();
                        }
                    }
                    else if (canFill)
                    {
                        AudioManager.PlaySound(AudioManager.Instance().drop);
                        iTween.ScaleTo(gameObjectToDrag, Vector3.one, 0.3f);
                        // The board takes the block first; SelectDragBlock then scores it and
                        // removes it from the tray.
                        boardMono.PlaceSelectedBlockInPosition(gameObjectToDrag);

                        selectedBlock = gameObjectToDrag;
                        SelectDragBlock();
                    }
                    else
                    {
                        AudioManager.PlaySound(AudioManager.Instance().returned);
                        iTween.Stop(gameObjectToDrag);
                        gameObjectToDrag.GetComponent<Block>().SetChildNormalState();
                        gameObjectToDrag.transform.localScale = localScaleOriginal;
                        // An invalid drop snaps back at once, clears highlights and runs
                        // CheckGameOver again.
                        gameObjectToDrag.transform.position = localPosOriginal;

                        boardMono.HideAllCanClearHighlights();
                        CheckGameOver();
                    }
                }
                else if (canFill)
                {
                    AudioManager.PlaySound(AudioManager.Instance().drop);

                    iTween.ScaleTo(gameObjectToDrag, Vector3.one, 0.3f);
                    boardMono.PlaceSelectedBlockInPosition(gameObjectToDrag);

                    selectedBlock = gameObjectToDrag;
                    SelectDragBlock();
                }
                else
                {
                    AudioManager.PlaySound(AudioManager.Instance().returned);
                    iTween.Stop(gameObjectToDrag);
                    gameObjectToDrag.GetComponent<Block>().SetChildNormalState();
                    gameObjectToDrag.transform.localScale = localScaleOriginal;
                    gameObjectToDrag.transform.position = localPosOriginal;

                    boardMono.HideAllCanClearHighlights();
                    CheckGameOver();
                }

                // Drag state is reset after every block release, whichever branch ran.
                canFill = false;
                insideMagicHat = false;
                gameObjectToDrag = null;
                if (magicWandParent)
                {
                    iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0), 0.5f);
                }
                draggingMode = false;
            }            
        }        
   }

   /// <summary>
   /// Same hint, press, move and release steps as MouseAction, driven by touch phases. It acts only
   /// when there is at most one touch, so multitouch input is ignored entirely.
   /// </summary>
   private void TouchAction()
    {
        if (isRunningEffect || isRunningAddMagicHatEffect)
            return;

        if (draggingMode == false && isShowHint == false)
        {
            hintTime += Time.deltaTime;
            if (hintTime >= 10f)
            {
                if (blockHint == null)
                {
                    blockHint = boardMono.CheckGameOver();
                }

                if (blockHint != null)
                {
                    blockHintScale = blockHint.transform.localScale;
                    blockHint.GetComponent<Block>().RunHintAnimation(blockHintScale);
                }

                isShowHint = true;

            }
        }

        if (Input.touches.Length <= 1)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);

                        if (Physics.Raycast(ray, out hit))
                        {
                            gameObjectToDrag = hit.collider.gameObject;

                            if (gameObjectToDrag.GetComponent<Block>())
                            {
                                iTween.Stop(gameObjectToDrag);
                                DisableBlockHint();
                                localScaleOriginal = gameObjectToDrag.transform.localScale;
                                localPosOriginal = gameObjectToDrag.GetComponent<Block>().posInBlockList;
                                dragObjectOriginal = gameObjectToDrag.transform.position;

                                gameObjectToDrag.GetComponent<Block>().SetChildDragState();

                                touchWorldPos = Camera.main.ScreenToWorldPoint(
                                    new Vector3(touch.position.x, touch.position.y));

                                offset = (touchWorldPos - dragObjectOriginal);
                                draggingMode = true;

                                deltaVector = new Vector3(0f, Mathf.Max(
                                    gameObjectToDrag.GetComponent<Block>().blockHeight * 0.75f, 1));
                                Debug.Log("delta " + gameObjectToDrag.GetComponent<Block>().blockHeight);
                                dragToPoint = gameObjectToDrag.transform.position + deltaVector;

                                gameObjectToDrag.transform.localScale = Vector3.one * 0.9f;
                                gameObjectToDrag.transform.position = dragToPoint;
                            }
                        }
                        break;
                    case TouchPhase.Moved:
                        if (gameObjectToDrag && gameObjectToDrag.GetComponent<Block>() != null && draggingMode)
                        {
                            touchWorldPos = Camera.main.ScreenToWorldPoint(
                                        new Vector3(touch.position.x, touch.position.y));
                            v3Target = touchWorldPos - offset;                            
                            gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;

                            //if user is drag block to checking left or right, highlight row or cols which can to continue clear
                            canFill = boardMono.CheckBlockIsValid(gameObjectToDrag, true);
                            if (gameMode == GameMode.DoubleCross)
                            {
                                if (canFill)
                                {
                                    var rows = boardMono.CheckBlockWillFillAnyRows(gameObjectToDrag);
                                    var cols = boardMono.CheckBlockWillFillAnyColumns(gameObjectToDrag);
                                    boardMono.HighlightRowsAndColsCanClear(rows, cols);
                                }
                                else
                                {
                                    boardMono.HideAllCanClearHighlights();
                                }
                            }


                            if (magicHat)
                            {
                                if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains
                                    (gameObjectToDrag.transform.position))
                                {
                                    if (!insideMagicHat)
                                    {
                                        Debug.Log("Scale down");
                                        insideMagicHat = true;
                                        iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.5f, 0.2f);
                                        iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
                                    }
                                }
                                else
                                {
                                    if (insideMagicHat)
                                    {
                                        Debug.Log("Scale up");
                                        iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 1);
                                        iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0), 0.5f);
                                        insideMagicHat = false;
                                    }

                                }
                            }
                        }
                        break;
                    case TouchPhase.Ended:

                        if (gameObjectToDrag && gameObjectToDrag.GetComponent<Block>() != null)
                        {
                            if (magicHat)
                            {
                                if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(
                                    gameObjectToDrag.transform.position))
                                {

                                    if (gameData.numMagicHat > 0)
                                    {
                                        UsingMagicHat(gameObjectToDrag);
                                    }
                                    else
                                    {
                                        gameObjectToDrag.transform.localScale = localScaleOriginal;
                                        iTween.MoveTo(gameObjectToDrag, localPosOriginal, 0.2f);
                                        ShowCanvasBuyMagicHat();
                                    }
                                }
                                else if (canFill)
                                {
                                    AudioManager.PlaySound(AudioManager.Instance().drop);
                                    iTween.ScaleTo(gameObjectToDrag, Vector3.one, 0.3f);
                                    boardMono.PlaceSelectedBlockInPosition(gameObjectToDrag);

                                    selectedBlock = gameObjectToDrag;
                                    SelectDragBlock();
                                }
                                else
                                {
                                    AudioManager.PlaySound(AudioManager.Instance().returned);
                                    iTween.Stop(gameObjectToDrag);
                                    gameObjectToDrag.GetComponent<Block>().SetChildNormalState();
                                    gameObjectToDrag.transform.localScale = localScaleOriginal;
                                    gameObjectToDrag.transform.position = localPosOriginal;

                                    boardMono.HideAllCanClearHighlights();
                                    CheckGameOver();
                                }
                            }
                            else if (canFill)
                            {
                                AudioManager.PlaySound(AudioManager.Instance().drop);
                                iTween.ScaleTo(gameObjectToDrag, Vector3.one, 0.3f);
                                boardMono.PlaceSelectedBlockInPosition(gameObjectToDrag);

                                selectedBlock = gameObjectToDrag;
                                SelectDragBlock();
                            }
                            else
                            {
                                AudioManager.PlaySound(AudioManager.Instance().returned);
                                iTween.Stop(gameObjectToDrag);
                                gameObjectToDrag.GetComponent<Block>().SetChildNormalState();
                                gameObjectToDrag.transform.localScale = localScaleOriginal;
                                gameObjectToDrag.transform.position = localPosOriginal;

                                boardMono.HideAllCanClearHighlights();
                                CheckGameOver();
                            }

                            canFill = false;
                            insideMagicHat = false;
                            gameObjectToDrag = null;
                            if (magicWandParent)
                            {
                                iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0), 0.5f);
                            }
                            draggingMode = false;
                        }
                        break;
                }
            } // foreach touch
        }//if (Input.touches.Length <= 1)        
    }

    /// <summary>
    /// Takes the tray's biggest block, flies it to the hat in one second and tilts the wand. iTween
    /// then calls UsingMagicHat with that block, so the hat is spent only when the flight ends.
    /// </summary>
    public void AutoUseOneMagicHat()
    {
        BlockList blockListMono = blockList.GetComponent<BlockList>();
        GameObject blockObj = blockListMono.GetBiggestBlockObj();

        iTween.MoveTo(blockObj, iTween.Hash("position", magicHat.transform.position, "time", 1,
            "oncomplete", "UsingMagicHat", "oncompletetarget", gameObject, "oncompleteparams", blockObj));
        iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
        
    }

    /// <summary>
    /// Spends one hat, never going below 0, and plays the effects. It then asks the tray to replace
    /// the block and saves full progress, so the swap is kept on reload.
    /// </summary>
    private void UsingMagicHat(GameObject blockObj)
    {
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);

        gameData.numMagicHat --;
        if (gameData.numMagicHat < 0)
            gameData.numMagicHat = 0;
        UpdateNumMagicHatText();

        particleMagicHatApply.GetComponent<ParticleSystem>().Play();

        BlockList blockListMono = blockList.GetComponent<BlockList>();
        blockListMono.ReplaceBlockWithSmallBlock(blockObj);

        GameProgress1010 gameProgress = GameProgress1010.GetGameProgress(this);
        ProgressData.SaveGameProgress1010(gameProgress);

        if (magicWandParent)
        {
            iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0), 0.5f);
        }
    }

    /// <summary>
    /// Scores a block the board has just taken. A score of 0 or less skips everything below,
    /// including removal from the tray and the save.
    /// </summary>
    private void SelectDragBlock()
    {
        int percentRow = 0;
        int selectScore = boardMono.SetSelectedBlock(selectedBlock, out percentRow);
        if (selectScore > 0)
        {
            lastPointsScored = pointsScored;
            float runTime = 0;
            int bonus = 0;
            // A positive percentRow schedules the highlight cleanup Board.waitTime - 0.3 s later.
            // Outside daily and double cross, an empty board adds 1000 points and delays the hat
            // popup by 2 more seconds.
            if (percentRow > 0)
            {
                Invoke("HideAllCanClearHighlights", Board.waitTime - 0.3f);
                if(gameMode != GameMode.DailyMode && gameMode != GameMode.DoubleCross && boardMono.CheckIsAllCleared())
                {
                    StartCoroutine(RunAnimationAddBonusPoints(0.5f));
                    runTime += 2f;
                    bonus = 1000;
                }
            }

            // Daily mode never adds points here; it is won by clearing ice, not by score.
            if (gameMode != GameMode.DailyMode)
            {
                pointsScored += selectScore;
                // The "+score" label starts at the block's screen point. It rises 100 pixels in
                // 0.3 s, falls back in 0.4 s and is then hidden by HideTextPoint.
                textPointsAdd.text = "+" + selectScore;
                textPointsAdd.gameObject.SetActive(true);
                textPointsAdd.transform.position = Camera.main.WorldToScreenPoint(selectedBlock.transform.position);
                iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0, 100, 0), "time", 0.3f, "easeType", iTween.EaseType.easeOutExpo));
                iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0, -100, 0), "delay", 0.3f, "time", 0.4f, "easeType", iTween.EaseType.easeOutBack
                    , "onComplete", "HideTextPoint", "onCompleteTarget", gameObject));

                // The bonus joins the score after the label is set, so the label shows only the
                // placement points while the counter counts up to the full total.
                pointsScored += bonus;
                pointsAnimDuration = 0.5f;
                StartCoroutine(Utilities.CoroutineIncreasePoint(textPointsScored,  pointsAnimDuration, lastPointsScored, pointsScored));
            }

            //magic hat
            if (magicHat)
            {
                // Hats come from thousand-point marks. With currentNumHatAdded at 1 and the score
                // going to 3030 (1950 + 80 + 1000 bonus), numHat is 3 and 2 hats are added at
                // once. The count is stored immediately, but the counter text updates only when
                // the popup ends.
                int numHat = pointsScored / 1000;
                if (numHat > 0)
                {
                    if (numHat > currentNumHatAdded)
                    {
                        int numHatAdded = numHat - currentNumHatAdded;
                        currentNumHatAdded = numHat;
                        gameData.numMagicHat += numHatAdded;
                        StartCoroutine(RunAnimationAddMagicHat(numHatAdded, runTime + 0.5f));
                    }
                }
            }

            // Reaching 1100 points in any mode but double cross unlocks daily mode.
            if(gameMode != GameMode.DoubleCross && pointsScored >= 1100)
            {
                DailyModeButton.UnlockDailyMode();
            }

            // The block leaves the tray before the save and the move check, so both see the
            // updated tray.
            blockList.GetComponent<BlockList>().RemoveBlock(selectedBlock);
            if(gameMode == GameMode.DoubleCross)
                CheckDoubleCrossDots();
            isRunningEffect = false;
            GameProgress1010 gameProgress = GameProgress1010.GetGameProgress(this);
            ProgressData.SaveGameProgress1010(gameProgress);
            CheckGameOver();
        }
        
    }

    /// <summary>
    /// Acts only while Playing, so an ending already under way is not started again. Daily mode
    /// first checks for a win: if no objects are tagged TileIce, the game ends as won and the
    /// message appears after one second.
    /// </summary>
    private void CheckGameOver()
    {
        if(gameState == GameState.Playing)
        {
            if(gameMode == GameMode.DailyMode)
            {
                GameObject[] listIce = GameObject.FindGameObjectsWithTag("TileIce");
                if(listIce.Length == 0)
                {
                    gameState = GameState.GameOver;
                    StartCoroutine(ShowMessageGameOver(messageDailyModeAllClearedPrefab, true, 1));
                    return;
                }
            }
            // The found block is kept as blockHint, so the next idle hint reuses it.
            blockHint = boardMono.CheckGameOver();
            if(blockHint == null)
            {
                AudioManager.PlaySound(AudioManager.Instance().outOfMove);
                // A null search means no moves. Double cross has no hat, so it ends directly;
                // other modes go through the hat offer.
                if(gameMode != GameMode.DoubleCross)
                {
                    NoMovesAndAskToContinue();
                }
                else
                {
                    print("Ahihi 2");
                    GameOver();
                }
            }
        }        
    }

    /// <summary>
    /// Wrapper so Invoke can reach the board's highlight cleanup by name.
    /// </summary>
    private void HideAllCanClearHighlights ()
    {
        boardMono.HideAllCanClearHighlights();
    }

    /// <summary>
    /// Each group tagged Tile0 to Tile2 that has at least ten tiles gets one dot per full ten on
    /// every member. For example, 25 tiles add 2 dots to each of the 25.
    /// </summary>
    private void CheckDoubleCrossDots()
    {

        if (gameMode == GameMode.DoubleCross)
        {
            for (int i = 0; i < 3; ++i)
            {
                GameObject[] groupObjs = GameObject.FindGameObjectsWithTag("Tile" + i);
                if (groupObjs.Length >= 10)
                {
                    int numDots = groupObjs.Length / 10;
                    foreach (var obj in groupObjs)
                    {
                        obj.GetComponent<Tile>().AddDots(numDots);
                    }
                }
                Debug.Log("=== Group " + i + ": " + groupObjs.Length);
            }
        }
    }

    private void HideTextPoint()
    {
        textPointsAdd.gameObject.SetActive(false);
    }
    /// <summary>
    /// Restarts the idle timer. The hint animation is stopped and the scale restored only when a
    /// hint block exists and is currently showing.
    /// </summary>
    public void DisableBlockHint()
    {
        hintTime = 0;
        if(blockHint && isShowHint)
        {
            blockHint.GetComponent<Block>().StopRunHintAnimation(blockHintScale);            
            isShowHint = false;
        }
    }

    /// <summary>
    /// Waits delayTime, then blocks input and shows "+n" with the thousand reached; for example,
    /// 3030 points reads "Reached 3000". The popup grows in over 1 s, and after 1.6 s it shrinks to
    /// 0.1 while flying to the hat.
    /// </summary>
    IEnumerator RunAnimationAddMagicHat(int numHat, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        isRunningAddMagicHatEffect = true;        

        AudioManager.PlaySound(AudioManager.Instance().collapseLevel3_2[0]);
       

        var panelNumHatAddPrefab = Resources.Load<GameObject>("Prefab/PopupMagicHatAdd");
        panelNumHatAdd = Instantiate(panelNumHatAddPrefab);
        panelNumHatAdd.gameObject.SetActive(true);
        panelNumHatAdd.transform.localScale = Vector3.one;
        MagicHatAdd panelNumHatAddMono = panelNumHatAdd.GetComponent<MagicHatAdd>();
        panelNumHatAddMono.textNumHat.text = "+" + numHat.ToString();
        panelNumHatAddMono.textMessage.text = "Reached " + (pointsScored / 1000) * 1000;

        panelNumHatAdd.transform.position = Vector3.zero;
        panelNumHatAdd.transform.localScale = Vector3.zero;
        iTween.ScaleTo(panelNumHatAdd.gameObject, iTween.Hash("scale", Vector3.one, "time", 1, "easeType", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(panelNumHatAdd.gameObject, iTween.Hash("position", magicHat.transform.position, "delay", 1.6f, "time", 0.5f, "easeType", iTween.EaseType.easeInSine, "onComplete", "DidRunAnimationAddMagicHat", "onCompleteTarget", gameObject));
        iTween.ScaleTo(panelNumHatAdd.gameObject, iTween.Hash("scale", Vector3.one * 0.1f, "delay", 1.6f, "time", 0.5f));
    }

    /// <summary>
    /// Ends the hat reward: pulses the counter, removes the popup, shows the new count and releases
    /// the input block.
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
    /// The input block is set before the wait, so no drag can start while the popup is pending. The
    /// popup scales in over 1 s and back to zero after 1.6 s.
    /// </summary>
    IEnumerator RunAnimationAddBonusPoints(float delayTime)
    {                  
        isRunningAddMagicHatEffect = true;
        yield return new WaitForSeconds(delayTime);

        var panelBoardClearedPrefab = Resources.Load<GameObject>("Prefab/PopupBoardClearedBonus");
        panelBoardCleared = Instantiate(panelBoardClearedPrefab);

        iTween.ScaleFrom(panelBoardCleared.gameObject, iTween.Hash("scale", Vector3.zero, "time", 1, "easeType", iTween.EaseType.easeOutElastic));
        iTween.ScaleTo(panelBoardCleared.gameObject, iTween.Hash("scale", Vector3.zero, "delay", 1.6f, "time", 0.5f, "onComplete", "DidRunAnimationAddBonusPoints", "onCompleteTarget", gameObject));
    }

    private void DidRunAnimationAddBonusPoints()
    {        
        // Both popups share the flag, so it stays set while the hat popup still exists. With a 0.5
        // s delay the bonus popup ends at 2.6 s, after the hat popup appeared at 2.5 s, so input
        // stays blocked until the hat popup finishes.
        isRunningAddMagicHatEffect = panelNumHatAdd != null;
        Destroy(panelBoardCleared);
    }

    /// <summary>
    /// Only refreshes blockHint; unlike CheckGameOver it changes no game state.
    /// </summary>
    public void CheckGameOVer()
    {
        blockHint = boardMono.CheckGameOver();
    }

    void OnApplicationQuit()
    {
        
    }
    /// <summary>
    /// On resume (pauseStatus false) during a drag, the block goes back to its tray slot and scale
    /// and dragging mode ends, so no release is needed to recover it.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {        
        if (!pauseStatus && draggingMode && gameObjectToDrag)
        {
            iTween.Stop(gameObjectToDrag);
            gameObjectToDrag.transform.localScale = localScaleOriginal;
            gameObjectToDrag.transform.position = localPosOriginal;
            draggingMode = false;
        }
    }

    /// <summary>
    /// Clears the static reference so it does not point at a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        sharedGameController = null;
    }

    /// <summary>
    /// Opens the double-cross tutorial; Start also calls it the first time double cross is played
    /// while its tutorial flag is set.
    /// </summary>
    public void ButtonTurorialDoubleCross()
    {
        Instantiate(canvasTutorialDoubleCrossPrefab);
    }
}
