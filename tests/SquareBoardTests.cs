// The square board (GameScene): one test per job played through the host's commands,
// then the rules those jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Mode = GameController.GameMode;
using State = GameController.GameState;
using Object = UnityEngine.Object;
using static GameSession;

public class SquareBoardTests
{
    /// <summary>
    /// Looked up on each access, so after a restart or a scene change it returns the board now in
    /// the scene.
    /// </summary>
    static Board Board => Find<Board>("Board");
    /// <summary>
    /// Keeps the order of listBlocks, so Blocks[0] is the first block in the list.
    /// </summary>
    static List<Block> Blocks => Find<BlockList>("BlockList").listBlocks.Cast<GameObject>().Select(b => b.GetComponent<Block>()).ToList();
    /// <summary>
    /// Only builds the command string; the drop happens when the string is passed to game.Do.
    /// </summary>
    static string Put(Block block, int i, int j) => DragToCell(block.gameObject, i, j);
    static string SpriteOf(GameObject tile) => tile.GetComponent<SpriteRenderer>().sprite.name;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Counts the non-empty lines of a "show" output, one per object; for example, 64 for an 8 x 8
    /// board.
    /// </summary>
    static int Lines(string shown) => shown.Split('\n').Count(l => l.Length > 0);
    static int FilledCells => Board.matrixFill.Cast<GameObject>().Count(t => t != null);
    /// <summary>
    /// A fingerprint of a game: each cell's tag, or "-" when the cell is empty, taken in the order
    /// the 2D array is enumerated, followed by the shown block list and score. Equal fingerprints
    /// mean the same board, blocks and score.
    /// </summary>
    static string Progress(GameSession game) =>
        string.Join(",", Board.matrixFill.Cast<GameObject>().Select(t => t ? t.tag : "-")) + game.Do("show BlockList", "show TextPointsScored");
    static string Score => TextOf("TextPointsScored");
    static string Scales => string.Join(",", Blocks.Select(b => b.transform.localScale));
    static GameData Data => GameData.GetSharedGamedata();
    /// <summary>
    /// Invariant formatting keeps '.' as the decimal mark, matching the literal drag commands.
    /// </summary>
    static string Drag(Vector3 from, float x, float y) => FormattableString.Invariant($"drag {from.x} {from.y} {x} {y}");

    static GameSession Play(string mode, string size = "ButtonPlay10", GameSession game = null)
    {
        // Passing an existing session starts another game within it; the caller owns the returned
        // session and disposes it.
        game ??= new GameSession();
        game.Do("click " + size, "wait 1", "click " + mode, "wait 1");
        return game;
    }

    // Puts a tile on the board's (column, row) as Board.SetTileSelected does for a block's tile.
    static Tile Fill(int i, int j)
    {
        GameObject tile = Object.Instantiate(Board.tilePrefab);
        // Skin 0 styles the tile, and the tag "Tile0" is what Progress reads back.
        ThemeModeController.GetTileObject(tile, 0);
        tile.tag = "Tile0";
        Board.SetTileSelected(tile, i, j);
        return tile.GetComponent<Tile>();
    }

    static void FillWhere(Func<int, int, bool> where)
    {
        // Occupied cells are skipped, so calls can be layered; the predicate receives (column,
        // row).
        for (int i = 0; i < Board.matrixWidth; i++)
            for (int j = 0; j < Board.matrixHeight; j++)
                if (Board.matrixFill[i, j] == null && where(i, j)) Fill(i, j);
    }

    /// <summary>
    /// A checkerboard of the cells whose column plus row is odd, such as (0, 1) and (1, 0); no two
    /// of the cells left free share a side.
    /// </summary>
    static bool Odd(int i, int j) => (i + j) % 2 == 1;

    // The host command that drops the block on the first cells where it fits.
    static string DropAnywhere(Block block)
    {
        // Scans row by row, so the first fit has the lowest row and then the lowest column;
        // returns null when the block fits nowhere.
        for (int j = 0; j < Board.matrixHeight; j++)
            for (int i = 0; i < Board.matrixWidth; i++)
                if (Board.CheckBlockCanFillInBoardWithIndex(block.gameObject, new Vector2(i, j))) return Put(block, i, j);
        return null;
    }

    static string DragToHat(Block block)
    {
        Vector3 hat = Find("HatBounds").transform.position;
        // The target sits 0.75 of the block's height below the hat's centre, and at least 1 unit
        // below; a block of height 2 is aimed 1.5 below.
        return Drag(block.transform.position, hat.x, hat.y - Mathf.Max(block.blockHeight * 0.75f, 1));
    }

    // Saves a 10 x 10 progress for the mode as the game does after a move, then starts the mode, which restores it.
    static GameSession Restore(Mode mode, string button, int points, Func<int, int, TileData> tile)
    {
        var game = new GameSession();
        // The mode is set before the save, and Play then starts the same mode through its menu
        // button.
        GameController.gameMode = mode;
        var matrix = new TileData[10, 10];
        for (int i = 0; i < 10; i++)
            for (int j = 0; j < 10; j++) matrix[i, j] = tile(i, j);
        ProgressData.SaveGameProgress1010(new GameProgress1010 { matrix = matrix, pointsScored = points });
        return Play(button, game: game);
    }

    // Fills the first cols columns and rows rows around a full 3 x 3 block on the top-left cells, with a bomb and
    // dots on the bottom-left tile, places the block and returns the points of the lines it clears.
    static int ClearLines(int cols, int rows, int bomb = 0, int dots = 0)
    {
        GameObject block = Object.Instantiate(Find<BlockList>("BlockList").blockPrefab);
        // A full 3 x 3 shape, placed over cell (1, 1), covers columns 0 to 2 and rows 0 to 2.
        block.GetComponent<Block>().RandomBlock(false, new[,] { { 1, 1, 1 }, { 1, 1, 1 }, { 1, 1, 1 } }, 0);
        block.transform.position = Board.matrix[1, 1].transform.position;
        // Fills the first cols columns and the first rows rows everywhere outside the block's 3 x
        // 3 area, so placing the block completes exactly those lines. For example, cols 1 and rows
        // 0 fill rows 3 to 9 of column 0, and the block supplies the rest.
        FillWhere((i, j) => (i < cols || j < rows) && (i > 2 || j > 2));
        // The bottom-left tile exists only when its column or row was filled; with no tile,
        // AddDots is skipped through the null-conditional call.
        Tile corner = Board.matrixFill[0, Board.matrixHeight - 1]?.GetComponent<Tile>();
        if (bomb > 0) corner.SetHaveBomb(bomb, false);
        corner?.AddDots(dots);
        Board.PlaceSelectedBlockInPosition(block);
        // The points come only from the lines cleared by this placement.
        return Board.CheckFillRowsAndColumns(block);
    }

    // ---- jobs ----

    [Fact]
    public void TheMenuStartsAModeOnAnEmptyBoardOfTheSize()
    {
        using var game = new GameSession();
        // Set before the game starts, so the mode's best score must appear on the new board.
        Data.bestScoredBomb = 420;
        Assert.Contains("CanvasNewGame(Clone)", game.Do("click ButtonPlay8", "wait 1", "show CanvasNewGame"));
        game.Do("click ButtonBomb", "wait 1");
        // 64 background tiles for the 8 x 8 size.
        Assert.Equal(64, Lines(game.Do("show Tile Bgr")));
        Assert.Equal(0, FilledCells);
        Assert.Equal(3, Blocks.Count);
        Assert.Equal("0", Score);
        Assert.Equal("420", TextOf("TextBestScore"));
    }

    [Fact]
    public void ADropPlacesABlockOrSendsItBackAndThreeNewOnesCome()
    {
        using var game = Play("ButtonClassic");
        Block first = Blocks[0], second = Blocks[1], third = Blocks[2];
        // Tests use getPointScrored as the block's tile count, and a first placement scores
        // exactly that.
        int tiles = first.getPointScrored();
        game.Do(Put(first, 0, 0), "wait 1");
        Assert.Equal(tiles.ToString(), Score);
        Vector3 home = second.transform.position;
        // Both an occupied target and a drop off the board send the block home with the filled
        // count unchanged.
        foreach (string drop in new[] { Put(second, 0, 0), Drag(home, -3, 5) })
        {
            game.Do(drop, "wait 1");
            Assert.Equal(home, second.transform.position);
            Assert.Equal(tiles, FilledCells);
        }
        game.Do(DropAnywhere(second), "wait 1");
        game.Do(DropAnywhere(third), "wait 1");
        Assert.Equal(3, Blocks.Count);
        // Once all three are placed, a new set of three arrives and the placed block is no longer
        // among them.
        Assert.DoesNotContain(third, Blocks);
    }

    [Fact]
    public void FullLinesClearAndAnEmptiedBoardAddsTheBonus()
    {
        using var game = Restore(Mode.Classic, "ButtonClassic", 990, (i, j) => null);
        Block block = Blocks[0];
        // The table is indexed by the number of cleared lines, plus 1000 for emptying the board; a
        // 2-row block with 4 tiles gives 990 + 4 + 30 + 1000 = 2024.
        int rows = block.matrix.GetLength(1), points = 990 + block.getPointScrored() + new[] { 0, 10, 30, 60, 100, 150 }[rows] + 1000;
        // Fills only the rows the block covers, leaving free exactly the block's own cells, so
        // placing it clears every filled cell.
        FillWhere((i, j) => j < rows && !(i < block.matrix.GetLength(0) && block.matrix[i, j]));
        game.Do(Put(block, 0, 0), "wait 1");
        Assert.Contains("PopupBoardClearedBonus", game.Do("show Popup"));
        game.Do("wait 2");
        Assert.Equal(0, FilledCells);
        Assert.Equal(points.ToString(), Score);
        // The wait's output is joined in front so the text is read after the wait; this relies on
        // the wait returning an empty string.
        Assert.Equal("5", game.Do("wait 2") + TextOf("TextNumMagicHat"));
    }

    [Fact]
    public void NoMovesOffersAHatToUseElseEndsTheGameKeepingTheBestScore()
    {
        using var game = Play("ButtonClassic");
        // The checkerboard leaves no two free cells side by side, which soon leaves no move for
        // multi-tile blocks.
        FillWhere(Odd);
        GameObject biggest = Blocks.OrderBy(b => b.getPointScrored()).Last().gameObject;
        Assert.NotEmpty(game.Do(Put(Blocks[0], 0, 0), "wait 1", "show CanvasGameOverUseHat"));
        // Using a hat must remove the biggest block (the destroyed object compares as false) and
        // spend one hat.
        Assert.Empty(game.Do("click ButtonUseMagicHat", "wait 2", "show CanvasGameOver"));
        Assert.False(biggest);
        Assert.Equal("2", TextOf("TextNumMagicHat"));
        game.Do(DropAnywhere(Blocks.Single(b => b.getPointScrored() == 1)), "wait 1", "click ButtonNo", "wait 1");
        Assert.Contains("CanvasGameOver(Clone) ", game.Do("show CanvasGameOver"));
        Assert.NotEqual(State.Playing, GameController.gameState);
        Assert.Equal("1", TextOf("TextFinalPoints"));
        // Restart clears the board and score, and the best score of 1 is kept.
        Assert.Empty(game.Do("click ButtonRestart", "wait 1", "show CanvasGameOver"));
        Assert.Equal(0, FilledCells);
        Assert.Equal("0", Score);
        Assert.Equal("1", TextOf("TextBestScore"));
        // With no hats left, running out of moves goes straight to the game over canvas.
        Data.numMagicHat = 0;
        FillWhere(Odd);
        Assert.Contains("CanvasGameOver(Clone) ", game.Do(Put(Blocks[0], 0, 0), "wait 1", "show CanvasGameOver"));
        game.Do("click ButtonHome", "wait 1");
        Assert.Equal("MainMenuScene", Scene);
        Play("ButtonClassic", game: game);
        Block last = Blocks[0];
        int w = last.matrix.GetLength(0), h = last.matrix.GetLength(1);
        // Starting at 999 means this placement's points pass 1000.
        GameController.sharedGameController.pointsScored = 999;
        // Leaves free only the block's own cells plus cells off the checkerboard beyond its area,
        // so after the placement no move remains.
        FillWhere((i, j) => (Odd(i, j) || i <= w && j <= h) && !(i < w && j < h && last.matrix[i, j] != null));
        Assert.NotEmpty(game.Do(Put(last, 0, 0), "wait 1", "show CanvasGameOverUseHat"));
        Find<CanvasGameOverContinue>("CanvasGameOverUseHat(Clone)").ButtonWatchVideo();
        // Watching the video goes on with the game while playing, and the count of 1 must show.
        Assert.Equal(("1", State.Playing), (game.Do("wait 3") + TextOf("TextNumMagicHat"), GameController.gameState));
    }

    [Fact]
    public void EveryFifthPlacementPutsABombThatCountsDown()
    {
        using var game = Play("ButtonBomb");
        // Five placements put a bomb showing 9, and a sixth counts it down to 8.
        for (int n = 0; n < 5; n++) game.Do(DropAnywhere(Blocks[0]), "wait 1");
        Assert.Contains("\"9\"", game.Do("show TextBombCount"));
        game.Do(DropAnywhere(Blocks[0]), "wait 1");
        Assert.Contains("\"8\"", game.Do("show TextBombCount"));
    }

    [Fact]
    public void TheRotateButtonTurnsABlockWhichPlacesAsTurned()
    {
        using var game = Play("ButtonRotate");
        int index = Blocks.FindIndex(b => b.CheckBlockCanRotate());
        Block block = Blocks[index];
        // Copied before the turn, because the block's matrix changes when it rotates.
        int[,] before = (int[,])block.renderMatrix.Clone();
        int w = before.GetLength(0), h = before.GetLength(1);
        game.Do("click ButtonRotate" + index, "wait 1");
        // The last argument is the number of decimal places compared.
        Assert.Equal(270, block.transform.eulerAngles.z, 1);
        game.Do(Put(block, 0, 0), "wait 1");
        for (int i = 0; i < Math.Max(w, h); i++)
            for (int j = 0; j < Math.Max(w, h); j++)
                Assert.Equal(i < h && j < w && before[j, h - 1 - i] == 1, Board.matrixFill[i, j] != null);
    }

    [Fact]
    public void DoubleCrossHasSevenBySevenDotsHighlightsAndATutorial()
    {
        using var game = new GameSession();
        game.Do("click ButtonPlayDoubleCross", "wait 1");
        // 49 background tiles for the 7 x 7 board.
        Assert.Equal(49, Lines(game.Do("show Tile Bgr")));
        Assert.Empty(game.Do("show MagicHat"));
        Assert.NotEmpty(game.Do("click ButtonTutorialDoubleCross", "wait 1", "show CanvasTutorialDoubleCross"));
        Assert.Empty(game.Do("click ButtonOK", "wait 1", "show CanvasTutorialDoubleCross"));
        Assert.All(Blocks, b => Assert.InRange(b.shapeIndex, 0, 2));

        Block block = Blocks[0];
        // The expected score adds the block's tiles, 10 for one line and 25 * 7 for that line's
        // dots.
        int rows = block.matrix.GetLength(1), points = block.getPointScrored() + 10 + 25 * 7;
        // Filling column 0 below the block makes the placement complete that column, which shows a
        // vertical line.
        FillWhere((i, j) => i == 0 && j >= rows);
        Assert.Contains("LineVer", game.Do(Put(block, 0, 0), "show Line"));
        Assert.Equal(points.ToString(), game.Do("wait 1") + Score);

        // Fills the middle of the lower rows so the next drop lands in a spot where the dots are
        // expected to be spread.
        FillWhere((i, j) => j >= 5 && i >= 1 && i <= 5);
        game.Do(DropAnywhere(Blocks[0]), "wait 1");
        Assert.True(Lines(game.Do("show Dot1")) >= 10);
    }

    [Fact]
    public void TheHatTurnsABlockIntoOneTileOrOpensTheShopAndThousandPointsEarnAHat()
    {
        using var game = Restore(Mode.Classic, "ButtonClassic", 999, (i, j) => null);
        // With one hat, dragging onto the hat turns the first block into a single tile and uses up
        // the hat.
        Data.numMagicHat = 1;
        game.Do(DragToHat(Blocks[0]), "wait 2");
        Assert.Equal("0", TextOf("TextNumMagicHat"));
        Assert.Equal(1, Blocks[0].getPointScrored());
        Vector3 home = Blocks[1].transform.position;
        // With no hats left, the hat drop opens the shop and sends the block home.
        Assert.NotEmpty(game.Do(DragToHat(Blocks[1]), "wait 1", "show CanvasBuyMagicHat"));
        Assert.Equal(home, Blocks[1].transform.position);
        Assert.Equal("1/2", game.Do("click ButtonQuestion", "wait 1") + TextOf("TextPage"));
        string page = game.Do("click ButtonNext", "wait 1", "show TextContent");
        Assert.Equal("2/2", TextOf("TextPage"));
        Assert.Contains("TextContent2", page);
        Assert.DoesNotContain("TextContent1", page);
        // Next on the last page closes the tutorial, and Back closes the shop.
        Assert.Empty(game.Do("click ButtonNext", "wait 1", "click ButtonBack", "wait 1", "show CanvasBuyMagicHat", "show CanvasMagicHatTutorial"));
        // This drop pushes the score from 999 past 1000, which shows the hat popup and grants the
        // hat.
        Assert.Contains("PopupMagicHatAdd", game.Do(DropAnywhere(Blocks[1]), "wait 1", "show Popup"));
        Assert.Empty(game.Do("wait 3", "show Popup"));
        Assert.Equal("1", TextOf("TextNumMagicHat"));
    }

    [Fact]
    public void AfterTenIdleSecondsABlockPulsesUntilOneIsTouched()
    {
        using var game = Play("ButtonClassic");
        string still = Scales;
        // Still after 9 seconds, pulsing by 10.5, and still again once a block is touched by
        // dragging it onto its own spot.
        Assert.Equal(still, game.Do("wait 9") + Scales);
        Assert.NotEqual(still, game.Do("wait 1.5") + Scales);
        Vector3 p = Blocks[1].transform.position;
        Assert.Equal(still, game.Do(Drag(p, p.x, p.y), "wait 1") + Scales);
    }

    [Fact]
    public void ARestartWhileABlockPulsesLeavesTheNewGameItsHint()
    {
        using var game = Play("ButtonClassic");
        game.Do("wait 10.5", "click ButtonPause", "wait 1", "click ButtonRestart", "wait 1");
        string still = Scales;
        // The restarted game's blocks must start pulsing again after its own idle time.
        Assert.NotEqual(still, game.Do("wait 10.5") + Scales);
    }

    [Fact]
    public void PauseResumesRestartsOrGoesHome()
    {
        using var game = Play("ButtonClassic");
        game.Do(DropAnywhere(Blocks[0]), "wait 1", "click ButtonPause", "wait 1");
        Assert.Equal(State.Pause, GameController.gameState);
        Assert.Empty(game.Do("click ButtonResume", "wait 1", "show CanvasPause"));
        Assert.Equal(State.Playing, GameController.gameState);
        game.Do("click ButtonPause", "wait 1", "click ButtonRestart", "wait 1");
        Assert.Equal(0, FilledCells);
        Assert.Equal("0", Score);
        game.Do("click ButtonPause", "wait 1", "click ButtonHome", "wait 1");
        Assert.Equal("MainMenuScene", Scene);
    }

    [Fact]
    public void EveryMoveIsSavedAndRestoredAtTheModesNextStart()
    {
        string folder, saved;
        using (var game = Play("ButtonClassic"))
        {
            folder = game.DataFolder;
            game.Do(DropAnywhere(Blocks[0]), "wait 1");
            // A single move already writes the progress file.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "progress.gd")));
            saved = Progress(game);
            game.Do("click ButtonPause", "wait 1", "click ButtonHome", "wait 1");
            Play("ButtonClassic", game: game);
            Assert.Equal(saved, Progress(game));
            Data.numMagicHat = 5;
            // Pausing the app must write PlayerPrefs, which the next session reads after "quit".
            game.Do("pause");
            Assert.Equal(5, PlayerPrefs.GetInt("numMagicHat"));
            game.Do("quit");
        }
        using var next = Play("ButtonClassic", game: new GameSession(folder));
        Assert.Equal(5, Data.numMagicHat);
        Assert.Equal(saved, Progress(next));
        next.Do("click ButtonPause", "wait 1", "click ButtonHome", "wait 1");
        // A classic game of the other size starts fresh instead of loading the 10 x 10 progress.
        Play("ButtonClassic", "ButtonPlay8", next);
        Assert.Equal(("0", 3), (Score, Blocks.Count));
    }

    [Fact]
    public void ChangingTheSkinReappliesItsSpritesToBoardAndBlocks()
    {
        using var game = Play("ButtonClassic");
        game.Do(DropAnywhere(Blocks[0]), "wait 1", "click ButtonChangeSkin", "wait 1");
        Assert.Equal(0, ThemeModeController.CurrentSkinIndex());
        var tiles = Board.matrixFill.Cast<GameObject>().Concat(Blocks.SelectMany(b => b.matrix.Cast<GameObject>())).Where(t => t);
        // Every placed and waiting tile uses skin 0's sprite for its shape, and every background
        // cell uses "0_0".
        Assert.All(tiles, t => Assert.Equal("0_" + t.GetComponent<Tile>().shapeIndex, SpriteOf(t)));
        Assert.All(Board.matrix.Cast<GameObject>(), t => Assert.Equal("0_0", SpriteOf(t)));
    }

    // ---- rules ----

    [Theory]
    [InlineData(1, 0, 0, 10)]
    [InlineData(1, 1, 0, 30)]
    [InlineData(2, 1, 0, 60)]
    [InlineData(2, 2, 0, 100)]
    [InlineData(3, 2, 0, 150)]
    [InlineData(3, 3, 0, 210)]
    [InlineData(1, 0, 4, 50)]
    public void ClearedLinesScoreByTheTablePlusTenPerBombCount(int cols, int rows, int bomb, int points)
    {
        using var game = Play("ButtonClassic");
        Assert.Equal(points, ClearLines(cols, rows, bomb));
    }

    [Theory]
    [InlineData(1, 0, 2, 10 + 25 * 9)]
    [InlineData(0, 2, 0, 10 + 75 * 14)]
    [InlineData(1, 1, 0, 10 + 125 * 17)]
    [InlineData(2, 1, 0, 10 + 200 * 21)]
    [InlineData(3, 3, 0, 10 + 1250 * 33)]
    public void DoubleCrossScoresDotsAndARowWithAColumnClearsTheBoard(int cols, int rows, int dots, int points)
    {
        using var game = new GameSession();
        game.Do("click ButtonPlayDoubleCross", "wait 1");
        Assert.Equal(points, ClearLines(cols, rows, 0, dots));
        // The board is emptied in exactly the cases that clear at least one column and at least
        // one row.
        Assert.Equal(cols > 0 && rows > 0, FilledCells == 0);
    }

    [Fact]
    public void AFifthPlacementThatEmptiesTheBoardPutsNoBombAndPlayGoesOn()
    {
        using var game = Play("ButtonBomb");
        // Four placements counted, so the next one is a fifth.
        Board.bombGenerateCount = 4;
        Block block = Blocks[0];
        int w = block.matrix.GetLength(0), h = block.matrix.GetLength(1);
        // The filled cells complete every line the block touches, so placing it empties the board.
        FillWhere((i, j) => (i < w || j < h) && !(i < w && j < h && block.matrix[i, j] != null));
        game.Do(Put(block, 0, 0), "wait 5");
        Assert.Equal((0, State.Playing), (FilledCells, GameController.gameState));
    }

    [Fact]
    public void ABombTurnsRedAtThreeAndAtZeroShakesTheBoardAndEndsTheGame()
    {
        using var game = Play("ButtonBomb");
        // A bomb showing 4 on the corner cell drops to 3 after one placement, turning red with a
        // warning.
        Fill(9, 9).SetHaveBomb(4, false);
        Assert.Contains("\"3\"", game.Do(DropAnywhere(Blocks[0]), "wait 1", "show TextBombCount"));
        Assert.Equal(Color.red, Find<Text>("TextBombCount").color);
        Assert.NotEmpty(game.Do("show BombWarning"));
        for (int n = 0; n < 3; n++) game.Do(DropAnywhere(Blocks[0]), "wait 0.5");
        // At zero the board is moved away from the origin while it shakes.
        Assert.NotEqual(Vector3.zero, Board.transform.position);
        Assert.Empty(game.Do("show BombCanvas"));
        game.Do("wait 2");
        Assert.Equal("bomb_exploded", Find<Image>("ImageMain").sprite.name);
    }

    [Fact]
    public void NoMovesIsJudgedWithEveryTurnOfTheBlocksOnlyInRotateMode()
    {
        using var game = Play("ButtonRotate");
        Block line = Blocks.First(b => b.matrix.GetLength(0) == 1 && b.matrix.GetLength(1) > 1);
        FillWhere((i, j) => j > 0 || i >= line.matrix.GetLength(1));
        // CheckGameOver returns a block that can still be placed, or null when none can: in rotate
        // mode the upright line fits the free bottom row once turned, and in classic nothing fits.
        Assert.Same(line.gameObject, Board.CheckGameOver());
        GameController.gameMode = Mode.Classic;
        Assert.Null(Board.CheckGameOver());
    }

    [Fact]
    public void NewBlocksIncludeOneThatFitsAndHardModeRefillsAfterEachPlacement()
    {
        // A fixed seed makes the new blocks repeatable.
        using (var game = Play("ButtonClassic", game: new GameSession(seed: 3)))
        {
            FillWhere(Odd);
            // A fresh set drawn on the checkerboard must include a block that fits.
            Find<BlockList>("BlockList").Reset();
            Assert.NotNull(Board.CheckGameOver());
        }
        using (var game = Play("ButtonHard"))
        {
            Block first = Blocks[0];
            game.Do(DropAnywhere(first), "wait 1");
            // Hard mode replaces the placed block at once, so three remain.
            Assert.Equal(3, Blocks.Count);
            Assert.DoesNotContain(first, Blocks);
        }
    }

    [Fact]
    public void ARestoredProgressBringsBackBombsAndRestartClearsIt()
    {
        // Row 9, columns 0 to 2, hold colour-2 tiles with bombs showing 4, 5 and 6.
        using var game = Restore(Mode.Bomb, "ButtonBomb", 120, (i, j) => j == 9 && i < 3 ? new TileData { shapeColorName = 2, bombCount = i + 4 } : null);
        Assert.Equal("120", Score);
        Assert.Equal("0_2", SpriteOf(Board.matrixFill[0, 9]));
        Assert.Matches("(?s)\"4\".*\"5\".*\"6\"", game.Do("show TextBombCount"));
        game.Do("click ButtonPause", "wait 1", "click ButtonRestart", "wait 1");
        // Restart deletes the saved progress as well as clearing the board.
        Assert.Null(ProgressData.GetGameProgress1010());
        Assert.Equal(0, FilledCells);
    }

    /// <summary>
    /// Serialising the fields compares every stored value in one string.
    /// </summary>
    static string Saved(GameData data) => JsonSerializer.Serialize(data, new JsonSerializerOptions { IncludeFields = true });

    [Fact]
    public void GameDataAndSaveDataBundleRoundTripTheirBytes()
    {
        using var game = new GameSession();
        var data = new GameData { isAdmobEnable = false, bestScored = 1, bestScoredBomb = 2, bestScoredHard = 3, bestScoredRotate = 4,
            bestScoredDoubleCross = 5, bestScoredHex = 6, bestScoredBombHex = 7, bestScoredRotateHex = 8, numMagicHat = 9, isSoundOff = true, isMusicOff = true };
        Assert.Equal(Saved(data), Saved(new GameData(data.ToBytes())));
        Assert.Equal(Saved(new GameData()), Saved(new GameData(new byte[8])));
        Data.isHex = true;
        // The shared data must keep its own isHex while every other field is taken from data.
        GameData.UpdateGameData(data);
        Assert.True(Data.isHex);
        Data.isHex = false;
        Assert.Equal(Saved(data), Saved(Data));
        Assert.Equal(12.5f, SaveDataBundle.FromByteArray(SaveDataBundle.ToByteArray(new SaveDataBundle { m_coins = 12.5f })).m_coins);
        // A three-byte array is rejected as null instead of being read.
        Assert.Null(SaveDataBundle.FromByteArray(new byte[] { 1, 2, 3 }));
    }
}
