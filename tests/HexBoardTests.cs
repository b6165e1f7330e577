// The hex board (GameSceneHex): one test per job played through the host's commands, then the
// rules they rest on.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HexBoardTests
{
    /// <summary>
    /// Cube coordinates keep q + r + s = 0 by deriving s.
    /// </summary>
    static Hex H(int q, int r) => new Hex(q, r, -q - r);
    /// <summary>
    /// The radius-4 hexagon, with |q|, |r| and |s| all at most 4, holds 1 + 3·4·5 = 61 cells, the
    /// count of background tiles the menu test expects.
    /// </summary>
    static readonly Hex[] Cells = (from q in Enumerable.Range(-4, 9) from r in Enumerable.Range(-4, 9) where Math.Abs(q + r) <= 4 select H(q, r)).ToArray();
    /// <summary>
    /// A single-tile shape on the origin.
    /// </summary>
    static readonly Hex[] One = { H(0, 0) };
    static BoardHex Board => GameSession.Find<BoardHex>("Board");
    static ArrayList Blocks => GameSession.Find<BlockListHex>("BlockList").listBlocks;
    static BlockHex Block(int i) => ((GameObject)Blocks[i]).GetComponent<BlockHex>();
    static GameObject Fill(Hex h) => Utilities.GetHexMatrixValue(Board.hexMatrixFill, 4, h);
    /// <summary>
    /// Lists each filled cell as "q,r:shapeIndex" in Cells order, so an empty board gives "".
    /// </summary>
    static string Filled() => string.Join(" ", Cells.Where(h => Fill(h)).Select(h => $"{h.q},{h.r}:{Fill(h).GetComponent<TileHex>().shapeIndex}"));
    static string Text(string name) => GameSession.TextOf(name);
    static GameData Data => GameData.GetSharedGamedata();

    /// <summary>The host command that drops a hex block's centre on the point p: the game lifts a grabbed block by half its height plus a tile.</summary>
    static string DragTo(BlockHex b, Vector3 p)
    {
        // The drag ends below p by the lift the game adds to a grabbed block, so after that lift
        // the block's centre lands on p.
        Vector3 from = b.getCenter(), to = p - new Vector3(0, b.realBlockHeight * 0.5f + BoardHex.tileHeight);
        return FormattableString.Invariant($"drag {from.x} {from.y} {to.x} {to.y}");
    }

    /// <summary>
    /// The hex goes to board-local pixels through the board's layout, then to world space through
    /// the board's transform.
    /// </summary>
    static string DragTo(BlockHex b, Hex h) => DragTo(b, Board.transform.TransformPoint(Layout.HexToPixel(Board.hexLayout, h)));
    static string DragToHat(BlockHex b) => DragTo(b, GameSession.Find("HatBounds").transform.position);

    /// <summary>A saved game: score, filled cells and the waiting blocks' points.</summary>
    static GameProgressHex Saved(int points, Hex[] filled, params Hex[][] blocks)
    {
        var matrix = new TileData[9, 9];
        // Row is s + 4, and cells with s below 0 shift left by |s| so each row starts at column 0.
        // For example, H(0, 2) has s = −2 and goes to [2, 2], while H(4, −4) has s = 0 and goes to
        // [4, 8].
        foreach (Hex h in filled) matrix[h.s + 4, h.q + 4 + Math.Min(0, h.s)] = new TileData();
        return new GameProgressHex
        {
            pointsScored = points, matrix = matrix,
            blockList = blocks.Select(p => new BlockDataHex { points = p, N = Math.Max(1, p.Max(h => Hex.Distance(h, default))) }).ToArray()
        };
    }

    /// <summary>A new start of the program that opens the hex mode (Classic, Bomb or Rotate) from the main menu, with that mode's saved game.</summary>
    static GameSession Play(string mode, GameProgressHex saved = null)
    {
        var game = new GameSession();
        // Sets the mode's saved-game field, such as progressClassicHex, before the mode is opened,
        // so the board starts from it. Null gives a new game.
        typeof(ProgressData).GetField("progress" + mode + "Hex").SetValue(ProgressData.GetSharedProgressData(), saved);
        game.Do("click ButtonPlayHex", "wait 1", "click Button" + mode, "wait 1");
        return game;
    }

    [Fact]
    public void TheMenuOpensAHexBoardWithThreeBlocksAndThatModesBestScore()
    {
        using var game = new GameSession();
        Data.bestScoredHex = 7;
        Data.bestScoredBombHex = 42;
        Assert.Contains("ButtonRotate", game.Do("click ButtonPlayHex", "wait 1", "show ButtonRotate"));
        Assert.Empty(game.Do("show ButtonHard"));
        game.Do("click ButtonBomb", "wait 1");
        Assert.Equal("GameSceneHex", SceneManager.GetActiveScene().name);
        Assert.Equal(61, game.Do("show Tile Bgr").Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        // Bomb mode shows bestScoredBombHex (42), not the classic best of 7.
        Assert.Equal((3, "0", "42"), (Blocks.Count, Text("TextPointsScored"), Text("TextBestScore")));
    }

    [Fact]
    public void ADroppedBlockFillsTheCellsUnderItsCentreOrGoesBack()
    {
        using var game = Play("Classic");
        BlockHex b0 = Block(0), b1 = Block(1), b2 = Block(2);
        Hex[] points = b0.blockInfo.points;
        game.Do(DragTo(b0, H(0, 0)), "wait 1");
        Assert.All(points, p => Assert.Equal(b0.shapeIndex, Fill(p).GetComponent<TileHex>().shapeIndex));
        // Each placed tile scores one point, so the score equals the number of filled cells.
        Assert.Equal((points.Length, points.Length.ToString()), (Filled().Split(' ').Length, Text("TextPointsScored")));
        Vector3 home = b1.transform.position;
        Hex taken = points[0], under = b1.blockInfo.points[0];
        // The offset puts b1's first point onto a cell b0 already filled, so the drop is refused
        // and the block returns home.
        game.Do(DragTo(b1, H(taken.q - under.q, taken.r - under.r)), "wait 1");
        Assert.Equal(home, b1.transform.position);
        // H(−7, 0) is off the board, so the block goes back, the score stays, and two blocks are
        // still waiting.
        game.Do(DragTo(b1, H(-7, 0)), "wait 1");
        Assert.Equal((home, points.Length.ToString(), 2), (b1.transform.position, Text("TextPointsScored"), Blocks.Count));
        game.Do(DragTo(b1, H(-2, 3)), "wait 1", DragTo(b2, H(2, -3)), "wait 1");
        Assert.Equal(points.Length + b1.blockInfo.points.Length + b2.blockInfo.points.Length, int.Parse(Text("TextPointsScored")));
        // Placing the last of three deals a fresh set of three live blocks.
        Assert.Equal(3, Blocks.Cast<GameObject>().Count(b => b));
    }

    [Fact]
    public void ThreeLinesAndABombClearedScoreTheTableTheBombAndTheEmptyBoardBonus()
    {
        // All three axes through the centre except the centre itself, 24 cells, so one tile
        // dropped on the origin completes three lines at once.
        Hex[] lines = Cells.Where(h => (h.q == 0 || h.r == 0 || h.s == 0) && h.q != h.r).ToArray();
        GameProgressHex saved = Saved(900, lines, One, One, One);
        Utilities.GetHexMatrixValue(saved.matrix, 4, H(0, 2)).bombCount = 5;
        using var game = Play("Bomb", saved);
        game.Do(DragTo(Block(0), H(0, 0)), "wait 5");
        // 900 saved + 60 for three lines + 1 for the tile + 50 for the bomb + 1000 for emptying
        // the board.
        Assert.Equal(((900 + 60 + 1 + 50 + 1000).ToString(), "", "5"), (Text("TextPointsScored"), Filled(), Text("TextNumMagicHat")));
    }

    [Fact]
    public void ABombComesEveryFifthPlacementCountsDownWarnsAtThreeAndEndsTheGameAtZero()
    {
        GameProgressHex saved = Saved(0, new[] { H(4, -4) }, One, One, One);
        Utilities.GetHexMatrixValue(saved.matrix, 4, H(4, -4)).bombCount = 4;
        // With the counter at 4, the next placement is the fifth and brings a new bomb.
        saved.bombGenerateCount = 4;
        using var game = Play("Bomb", saved);
        Assert.Empty(game.Do("show BombWarning"));
        game.Do(DragTo(Block(0), H(0, 0)), "wait 1");
        // Each placement lowers every bomb by one, so the old bomb goes from 4 to 3 and the
        // warning shows. The new bomb starts at 9.
        Assert.Equal(3, Fill(H(4, -4)).GetComponent<TileHex>().bombCount);
        Assert.Equal(9, Fill(H(0, 0)).GetComponent<TileHex>().bombCount);
        Assert.Contains("BombWarning", game.Do("show BombWarning"));
        Assert.Contains("\"9\"", game.Do("show TextBombCount"));
        game.Do(DragTo(Block(0), H(2, 0)), "wait 1");
        game.Do(DragTo(Block(0), H(-2, 0)), "wait 1");
        // After two more drops the old bomb stands at 1, so the game is not over yet.
        Assert.Empty(game.Do("show CanvasGameOver"));
        game.Do(DragTo(Block(0), H(0, -3)), "wait 3");
        // The fourth drop takes the old bomb to 0 and ends the game, while the new one has gone
        // from 9 to 6.
        Assert.Equal(6, Fill(H(0, 0)).GetComponent<TileHex>().bombCount);
        Assert.True(GameSession.Find<CanvasGameOver>("CanvasGameOver(Clone)").isBombExplode);
    }

    [Fact]
    public void AFifthPlacementThatEmptiesTheBoardPutsNoBombAndCountsTheBonus()
    {
        Hex[] line = Cells.Where(h => h.r == 0).ToArray();
        GameProgressHex saved = Saved(0, line.Skip(1).ToArray(), One, One, One);
        saved.bombGenerateCount = 4;
        using var game = Play("Bomb", saved);
        game.Do(DragTo(Block(0), line[0]), "wait 5");
        // 1 for the tile + 10 for the line + 1000 for the empty board. No bomb is put on the empty
        // board and play goes on, even though this is a fifth placement.
        Assert.Equal(("1011", "", GameController.GameState.Playing), (Text("TextPointsScored"), Filled(), GameControllerHex.gameState));
    }

    [Fact]
    public void ARotateButtonTurnsItsBlockBySixtyDegreesWithTheTilesOnTheirPoints()
    {
        using var game = Play("Rotate");
        BlockHex b = Block(0);
        // The expected turn is worked out from the points as they stand before the click.
        Hex[] turned = BlockInfo.GetRotate60Points(b.blockInfo.points);
        // Tiles are picked up by their old points, so the loop checks that the same objects moved
        // to the turned points.
        GameObject[] tiles = b.blockInfo.points.Select(p => Utilities.GetHexMatrixValue(b.hexMatrix, b.blockInfo.N, p)).ToArray();
        game.Do("click ButtonRotate0", "wait 1");
        Assert.Equal(turned, b.blockInfo.points);
        var layout = new Layout(Layout.pointy, Vector3.one * BoardHex.tileHeight / 2.3f * b.transform.lossyScale.x, Vector3.zero);
        for (int i = 0; i < tiles.Length; i++)
        {
            Assert.Same(tiles[i], Utilities.GetHexMatrixValue(b.hexMatrix, b.blockInfo.N, turned[i]));
            // A pointy layout centred on the block maps each tile's world offset back to a hex.
            // That hex must round to the tile's turned point.
            Assert.Equal(turned[i], FractionalHex.HexRound(Layout.PixelToHex(layout, tiles[i].transform.position - b.getCenter())));
        }
    }

    [Fact]
    public void WhenNoBlockFitsTheHatIsOfferedThenTheGameEndsWithTheModesBestAndRestartHomeAndPauseWork()
    {
        // A step to a neighbour changes q − r by 1 or 2, never 0 or 3, so no two holes touch.
        // After the single tile fills the hole at the origin, neither L nor T can fit.
        Hex[] holes = Cells.Where(h => (h.q - h.r) % 3 == 0).ToArray();
        using var game = Play("Classic", Saved(999, Cells.Except(holes).ToArray(), One, new BlockL().points, new BlockT().points));
        // With no hats the hat offer still appears, and ButtonNo turns it down.
        Data.numMagicHat = 0;
        game.Do(DragTo(Block(0), H(0, 0)), "wait 1");
        Assert.Contains("CanvasGameOverUseHat", game.Do("show CanvasGameOverUseHat"));
        game.Do("click ButtonNo", "wait 2");
        // 999 + 1 for the single tile, with no line cleared.
        Assert.Equal("1000", Text("TextFinalPoints"));
        // Only the mode that was played, Classic, has its best score raised.
        Assert.Equal((1000, 0, 0), (Data.bestScoredHex, Data.bestScoredBombHex, Data.bestScoredRotateHex));
        game.Do("click ButtonRestart", "wait 1");
        Assert.Equal(("0", "1000", "", 3), (Text("TextPointsScored"), Text("TextBestScore"), Filled(), Blocks.Count));
        BlockHex b = Block(0);
        Vector3 home = b.transform.position;
        // While paused a drag moves nothing, so the block stays home and the board stays empty.
        game.Do("click ButtonPause", "wait 1", DragTo(b, H(0, 0)), "wait 1");
        Assert.Equal((home, ""), (b.transform.position, Filled()));
        game.Do("click ButtonResume", "wait 1", DragTo(b, H(0, 0)), "wait 1");
        Assert.NotEmpty(Filled());
        game.Do("click ButtonPause", "wait 1", "click ButtonHome", "wait 1");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ARestartWhileABlockPulsesLeavesTheNewGameItsHint()
    {
        static string scales() => string.Join(",", Blocks.Cast<GameObject>().Select(b => b.transform.localScale));
        using var game = Play("Classic");
        game.Do("wait 10.5", "click ButtonPause", "wait 1", "click ButtonRestart", "wait 1");
        string still = scales();
        // The idle hint changes the blocks' localScale. Ten seconds into the restarted game it
        // must be running, so the scales differ from those right after the restart.
        Assert.NotEqual(still, game.Do("wait 10.8") + scales());
    }

    [Fact]
    public void TheMagicHatTurnsABlockIntoOneTileOrOpensTheShopAndTheVideoPanelGivesThreeHats()
    {
        using (var game = Play("Classic"))
        {
            BlockHex b = Block(1);
            game.Do(DragToHat(b), "wait 2");
            Assert.False(b);
            // The hat destroys the dropped block and deals a single tile on the origin in its
            // place, using one of 3 hats.
            Assert.Equal((H(0, 0), "2"), (Block(1).blockInfo.points.Single(), Text("TextNumMagicHat")));
            game.Do(DragToHat(Block(0)), "wait 2", DragToHat(Block(2)), "wait 2");
            Assert.Equal("0", Text("TextNumMagicHat"));
            Assert.Empty(game.Do("show CanvasBuyMagicHat"));
            // With 0 hats, dropping on the hat opens the shop instead of changing the block.
            game.Do(DragToHat(Block(0)), "wait 1");
            Assert.Contains("CanvasBuyMagicHat", game.Do("show CanvasBuyMagicHat"));
            // Back closes the shop, and watching the video adds three hats and closes the
            // BuyMagicHat panel.
            game.Do("click ButtonBack", "wait 1", "click ButtonWatchVideo");
            Assert.Equal("3", Text("TextNumMagicHat"));
            Assert.Empty(game.Do("show BuyMagicHat"));
        }
        using (var game = Play("Classic"))
        {
            game.Do("click ButtonNoVideo");
            // A fresh data folder starts at 3 hats. ButtonNoVideo leaves that count and shows no
            // BuyMagicHat panel.
            Assert.Equal(("3", ""), (Text("TextNumMagicHat"), game.Do("show BuyMagicHat")));
        }
    }

    [Fact]
    public void LeavingAndStartingTheSameHexModeAgainRestoresBoardBlocksAndScore()
    {
        static string blocks(ArrayList list) => string.Join(" ", list.Cast<GameObject>().Select(o => o.GetComponent<BlockHex>())
            .Select(b => b.shapeIndex + ":" + string.Join(",", b.blockInfo.points.Select(p => $"{p.q},{p.r}"))));
        string folder, board, before, score;
        using (var game = Play("Rotate"))
        {
            folder = game.DataFolder;
            game.Do("click ButtonRotate1", "wait 1", DragTo(Block(0), H(0, 0)), "wait 1");
            (board, before, score) = (Filled(), blocks(Blocks), Text("TextPointsScored"));
            game.Do("click ButtonPause", "wait 1", "click ButtonHome", "wait 1", "click ButtonPlayHex", "wait 1", "click ButtonClassic", "wait 1");
            // Classic starts empty although a Rotate game was left, because each hex mode keeps
            // its own saved game.
            Assert.Equal(("", "0"), (Filled(), Text("TextPointsScored")));
            game.Do("quit");
        }
        using (var game = new GameSession(folder))
        {
            game.Do("click ButtonPlayHex", "wait 1", "click ButtonRotate", "wait 1");
            // The new session on the same folder must rebuild the Rotate game exactly, including
            // the turned block.
            Assert.Equal((board, before, score), (Filled(), blocks(Blocks), Text("TextPointsScored")));
        }
    }

    [Fact]
    public void PixelToHexUndoesHexToPixelOverTheBoard()
    {
        var layout = new Layout(Layout.pointy, new Vector3(0.4f, 0.4f), new Vector3(0.3f, -0.2f));
        // A point 0.1 off a cell's centre, inside a cell of size 0.4, still rounds back to that
        // cell under an offset layout.
        Assert.All(Cells, h => Assert.Equal(h, FractionalHex.HexRound(Layout.PixelToHex(layout, Layout.HexToPixel(layout, h) + new Vector3(0.1f, -0.1f)))));
    }

    [Fact]
    public void SixTurnsOfSixtyDegreesGiveEveryShapeBack()
    {
        foreach (BlockInfo shape in new BlockInfo[] { new BlockC(), new BlockI(), new BlockL(), new BlockLF(), new BlockT() })
        {
            Hex[] start = shape.points;
            shape.Rotate60();
            // One turn changes every listed shape, and the six turns together make 360°.
            Assert.NotEqual(start, shape.points);
            for (int i = 1; i < 6; i++) shape.Rotate60();
            Assert.Equal(start, shape.points);
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void AFullLineClearsAlongEachAxisWithoutTheBonusWhileTilesRemain(int axis)
    {
        // Axis 0, 1 and 2 pick q, r and s.
        Func<Hex, int> coordinate = h => new[] { h.q, h.r, h.s }[axis];
        // The line at −2 on that axis has 9 − 2 = 7 cells.
        Hex[] line = Cells.Where(h => coordinate(h) == -2).ToArray();
        // H(3, 0) lies off the line on all three axes, so one tile survives the clear.
        using var game = Play("Classic", Saved(0, line.Skip(1).Append(H(3, 0)).ToArray(), One, One, One));
        game.Do(DragTo(Block(0), line[0]), "wait 2");
        // 1 for the tile + 10 for one line, and no empty-board bonus because (3, 0) remains.
        Assert.Equal(("11", "3,0:0"), (Text("TextPointsScored"), Filled()));
    }

    [Theory]
    [InlineData("Classic", true)]
    [InlineData("Rotate", false)]
    public void ItIsGameOverOnlyWhenNoTurnOfAnyBlockFits(string mode, bool over)
    {
        // The holes run along q = 0, while the block's four points share s = 1. The block fits
        // only after a turn, and Rotate mode allows turns while Classic does not.
        Hex[] holes = { H(0, -1), H(0, 0), H(0, 1), H(0, 2) };
        Hex[] lineOfFour = { H(1, -2), H(0, -1), H(-1, 0), H(-2, 1) };
        using var game = Play(mode, Saved(0, Cells.Except(holes).ToArray(), lineOfFour));
        // CheckGameOver gives null only when nothing fits.
        Assert.Equal(over, Board.CheckGameOver() == null);
        Assert.Equal(over, game.Do("show CanvasGameOverUseHat").Length > 0);
    }

    [Fact]
    public void ABlockThatFitsOnlyAlongTheTopRowIsNoGameOver()
    {
        Hex[] topRowI = { H(2, -1), H(1, -1), H(0, -1), H(-1, -1) };
        using var game = Play("Classic", Saved(0, Cells.Where(h => h.r != 4).ToArray(), topRowI));
        Assert.NotNull(Board.CheckGameOver());
        Assert.Empty(game.Do("show CanvasGameOverUseHat"));
    }
}
