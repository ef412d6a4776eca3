using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Five rows of five empty cells, written in Play.Board's format.
    /// </summary>
    const string EmptyBoard = "...../...../...../...../.....";

    /// <summary>
    /// First throws if no counter has this type and index, so a test that asks for a missing
    /// counter fails.
    /// </summary>
    static string Counter(GridPiecesSet.Type type, int index) =>
        Grid.instance.gridCounters.First(c => c.pieceSetType == type && c.pieceSetToCheckIndex == index).GetComponent<TextMeshPro>().text;

    /// <summary>
    /// What both a first launch and a restart must reach: an empty board, every counter and the
    /// score at "0", the playing state, and a shape seated in each slot.
    /// </summary>
    static void AssertNewGame()
    {
        Assert.Equal(EmptyBoard, Play.Board());
        Assert.All(Grid.instance.gridCounters, counter => Assert.Equal("0", counter.GetComponent<TextMeshPro>().text));
        Assert.Equal("0", ScoreHandler.instance.scoreText.text);
        Assert.Equal(BramerexGameManager.GameState.playing, BramerexGameManager.instance.gameState);
        AssertAShapeInEachSlot();
    }

    /// <summary>
    /// A slot passes only if its Tetrimo is alive (the stub's bool conversion) and sits at the
    /// slot's position, within Vector3's approximate equality.
    /// </summary>
    static void AssertAShapeInEachSlot() =>
        Assert.All(TetrimoSpawner.instance.tetrimoSpawnPoints, slot => Assert.True(slot.assignedTetrimo && slot.assignedTetrimo.transform.position == slot.transform.position));

    [Fact]
    public void NewGameShowsACentredEmptyBoardAndThreeShapesValuedThreeToNine()
    {
        Play.Load(Play.NewFolder());

        AssertNewGame();
        // Cell (2, 2) is the middle of five rows and five columns, so a centred board puts it at
        // the origin.
        Assert.True(Play.Cell(2, 2) == Vector3.zero);
        Assert.Contains("sound: tetrimo_spawn", Play.Log.ToString());
        Assert.All(TetrimoSpawner.instance.spawnedTetrimos.SelectMany(shape => shape.tetrimoPieces), piece => Assert.InRange(piece.FaceValue, 3, 9));

        // A board with more rows than columns.
        Grid.instance.rowsCount = 6;
        Grid.instance.GenerateGrid();
        // With 6 rows and 5 columns, row 5's cell 4 and column 4's cell 5 must be one object, so
        // rows and columns index the same cells on a board that is not square.
        Assert.Same(Grid.instance.rows[5].gridPieces[4], Grid.instance.columns[4].gridPieces[5]);
    }

    [Fact]
    public void PressedSlotsShapeGrowsRidesAboveThePointerAndFillsTheCellsItIsDroppedOn()
    {
        Play.Load(Play.NewFolder(), true, GameScene.Shape("domino", "57"));
        // A counter that has never been active, which the grid collects too.
        GameObject inactiveCounter = new GameObject("inactive_counter");
        inactiveCounter.SetActive(false);
        inactiveCounter.transform.SetParent(Grid.instance.transform);
        inactiveCounter.AddComponent<TextMeshPro>();
        inactiveCounter.AddComponent<GridCounter>().pieceSetToCheckIndex = 1;
        Grid.instance.gridCounters = Grid.instance.GetComponentsInChildren<GridCounter>(true);
        Tetrimo shape = Play.Slot(0).assignedTetrimo;
        // The domino is one row high, so half its height is 0 and it rides 1.15 above the pointer.
        // Placing the pointer 1.15 below the midpoint of cells (1, 1) and (1, 2) puts the shape
        // between them.
        Vector3 slot = Play.Slot(0).transform.position, pointer = (Play.Cell(1, 1) + Play.Cell(1, 2)) * 0.5f - new Vector3(0, 1.15f);

        // Pressing 1.2 to the right of the slot's centre must still grab the slot's shape.
        Host.Press(slot.x + 1.2f, slot.y);
        // After ten moves the shape must have grown from slot scale 0.6 to 1 and reached the
        // pointer plus 1.15.
        for (int i = 0; i < 10; i++) Host.Move(pointer.x, pointer.y);
        Assert.True(shape.transform.localScale == new Vector3(1, 1, 1));
        Assert.True(shape.transform.position == pointer + new Vector3(0, 1.15f));
        Host.Move(pointer.x + 0.4f, pointer.y);
        Host.Release();
        // A move after the release must leave the shape where it was dropped: the pointer plus
        // (0.4, 1.15), not 3 further right.
        Host.Move(pointer.x + 3, pointer.y);
        Assert.True(shape.transform.position == pointer + new Vector3(0.4f, 1.15f));
        Host.Settle();

        // Despite the 0.4 offset, the pieces land on the nearest cells: row 1 sums to 5 + 7 = 12,
        // column 1 to 5 and column 2 to 7.
        Assert.Equal("...../.57../...../...../.....", Play.Board());
        Assert.Equal(new[] { "12", "5", "7", "5" }, new[] { Counter(GridPiecesSet.Type.row, 1), Counter(GridPiecesSet.Type.column, 1), Counter(GridPiecesSet.Type.column, 2), inactiveCounter.GetComponent<TextMeshPro>().text });
        Assert.False(Play.Slot(0).assignedTetrimo);
        Assert.Contains("sound: tetrimo_placement", Play.Log.ToString());
    }

    [Theory]
    [InlineData("...../.7.../...../...../.....", -0.55f, -0.05f)] // a piece over a filled cell
    [InlineData(EmptyBoard, -8f, -1.15f)] // both pieces nearest to the same cell
    public void RefusedDropSendsTheShapeBackToItsSlotAtSlotScale(string board, float x, float y)
    {
        Play.Load(Play.NewFolder(), true, GameScene.Shape("domino", "57"));
        Play.SetBoard(board);
        Tetrimo shape = Play.Slot(0).assignedTetrimo;
        Vector3 slot = Play.Slot(0).transform.position;

        GameScene.Drag(slot.x, slot.y, x, y);

        Assert.Equal(board, Play.Board());
        Assert.True(shape.transform.position == slot);
        Assert.True(shape.transform.localScale == new Vector3(0.6f, 0.6f, 0.6f));
    }

    [Fact]
    public void ShapeGrabbedAgainWhileReturningStillReturnsAfterAnotherRefusedDrop()
    {
        Play.Load(Play.NewFolder(), true, GameScene.Shape("single", "5"));
        Play.SetBoard("5..../...../...../...../.....");
        Tetrimo shape = Play.Slot(0).assignedTetrimo;
        Vector3 slot = Play.Slot(0).transform.position, overFilledCell = Play.Cell(0, 0) - new Vector3(0, 1.15f);

        // The first drag is refused over the filled cell (0, 0). After one Host.Step the shape is
        // grabbed again where it is on its way back, and it is dropped on the same refused cell.
        Play.Pointer(slot, overFilledCell);
        Host.Step();
        Play.Pointer(shape.transform.position, overFilledCell);
        Host.Settle();

        Assert.True(shape.transform.position == slot);
    }

    /// <summary>
    /// In the last case the 7 dropped at row 0, column 2 makes the row 9+8+7+4 = 28 and the column
    /// 7+7+7 = 21. The column's 3 cells are cleared, which leaves the row at 9+8+4 = 21, and its 3
    /// cells are cleared next, for 6 in all.
    /// </summary>
    [Theory]
    [InlineData("77.../...../...../...../.....", EmptyBoard, "3")] // a row at 21
    [InlineData("78.../...../...../...../.....", "787../...../...../...../.....", "0")] // a row at 22 stays
    [InlineData("77.../..7../..7../...../.....", EmptyBoard, "10")] // a row and a column at once: 5 cells + 5
    [InlineData("98.4./..7../..7../...../.....", EmptyBoard, "6")] // the row reaches 21 once the column is cleared
    public void LinesSummingExactly21AreClearedAndScored(string board, string boardAfter, string score)
    {
        Play.Load(Play.NewFolder(), true, GameScene.Shape("single", "7"));
        Play.SetBoard(board);

        Play.Drop(0, 0, 2);

        Assert.Equal(boardAfter, Play.Board());
        Assert.Equal(score, ScoreHandler.instance.scoreText.text);
        // The two sounds are expected exactly when something was scored.
        Assert.Equal(score != "0", Play.Log.ToString().Contains("sound: line_completed") && Play.Log.ToString().Contains("sound: pop"));
    }

    [Fact]
    public void ThreeNewShapesComeWhenAllThreeSlotsAreUsed()
    {
        Play.Load(Play.NewFolder(), true, GameScene.Shape("single", "5"));

        Play.Drop(0, 0, 0);
        Play.Drop(1, 0, 1);
        Assert.False(Play.Slot(1).assignedTetrimo);
        // The third drop uses the last shape, so the spawner must fill all three slots again.
        Play.Drop(2, 0, 2);

        Assert.Equal("555../...../...../...../.....", Play.Board());
        AssertAShapeInEachSlot();
    }

    [Fact]
    public void GameIsOverWhenNoShapeFitsThenPressesAreIgnoredAndRestartStartsANewGame()
    {
        Play.Load(Play.NewFolder(), true, GameScene.Shape("domino", "33"));
        // Only cells (0, 0) and (0, 1) are empty. The domino fills them, which makes row 0 sum to
        // 15 and every column 15, so nothing clears and no shape can fit.
        Play.SetBoard("..333/33333/33333/33333/33333");

        Play.Drop(0, 0, 0);
        Assert.Equal(BramerexGameManager.GameState.gameover, BramerexGameManager.instance.gameState);
        // During game over, a press on a slot must not start a drag.
        Host.Press(Play.Slot(1).transform.position.x, Play.Slot(1).transform.position.y);
        Assert.False(Play.Slot(1).assignedTetrimo.isBeingDragged);
        Host.Release();

        BramerexGameManager.instance.NewGame();
        Host.Settle();
        AssertNewGame();
    }

    [Fact]
    public void GameOverAfterARefillIsNotResumedOnTheNextLaunch()
    {
        string folder = Play.NewFolder();
        Play.Load(folder, true, GameScene.Shape("single", "3"));
        Play.SetBoard("3..../.3.../..3../...3./....3");
        Play.Drop(0, 0, 1);
        Play.Drop(1, 0, 2);
        // The refill after the third drop offers only a five-cell row. Every row of the diagonal
        // board holds a 3 and no line reaches 21, so nothing fits and the game ends just after the
        // refill.
        TetrimoSpawner.instance.tetrimoConfigurations = new[] { GameScene.Shape("line", "XXXXX") };

        Play.Drop(2, 0, 3);
        Assert.Equal(BramerexGameManager.GameState.gameover, BramerexGameManager.instance.gameState);
        Assert.False(BramerexGameManager.instance.HasToResumeGameState);

        // Relaunching from the same folder must start a new game instead of resuming the game
        // over.
        Play.Load(folder);
        AssertNewGame();
    }

    // A corner of 7s completes the top row (3 points) and leaves one 7 below it.
    static void PlayCornerMove(string folder)
    {
        Play.Load(folder, true, GameScene.Shape("corner", "77", "7."));
        Play.SetBoard("..7../...../...../...../.....");
        Play.Drop(0, 0, 0);
        Assert.Equal("...../7..../...../...../.....", Play.Board());
        Assert.Equal("3", ScoreHandler.instance.scoreText.text);
    }

    /// <summary>
    /// Lists each slot's face values and world positions, or "empty", so a relaunch must restore
    /// both the values and where the pieces sit.
    /// </summary>
    static string Slots() => string.Join(" ", TetrimoSpawner.instance.tetrimoSpawnPoints.Select(slot => !slot.assignedTetrimo ? "empty"
        : string.Join(",", slot.assignedTetrimo.tetrimoPieces.Select(p => p.FaceValue + "@" + p.transform.position))));

    [Fact]
    public void LaunchingAgainResumesTheBoardTheSlotsAndTheScore()
    {
        string folder = Play.NewFolder();
        PlayCornerMove(folder);
        string slots = Slots();

        Play.Load(folder);

        Assert.Equal("...../7..../...../...../.....", Play.Board());
        Assert.Equal("3", ScoreHandler.instance.scoreText.text);
        Assert.Equal(slots, Slots());
        // The resumed first slot is empty when the tutorial's shapes are put in the slots.
        TetrimoSpawner.instance.SetSpawnedTetrimosByConfiguration(new[] { "tutorial_1", "tutorial_2", "tutorial_3" });
        AssertAShapeInEachSlot();
    }

    [Fact]
    public void UndoRestoresTheBoardTheShapeInItsSlotAndTheScoreOfBeforeTheLastMove()
    {
        string folder = Play.NewFolder();
        PlayCornerMove(folder);

        BramerexGameManager.instance.UndoLastMove();
        Host.Settle();

        Assert.Equal("..7../...../...../...../.....", Play.Board());
        Assert.Equal("0", ScoreHandler.instance.scoreText.text);
        Assert.True(Play.Slot(0).assignedTetrimo.transform.localScale == new Vector3(0.6f, 0.6f, 0.6f));
        Assert.Equal(3, Play.Slot(0).assignedTetrimo.tetrimoPieces.Length);
        Play.Load(folder);
        Assert.Equal("..7../...../...../...../.....", Play.Board());
    }

    [Fact]
    public void TutorialOnTheFirstLaunchGuidesTheStepsClearsItsRowAndThenStartsANormalGame()
    {
        string folder = Play.NewFolder();
        // Passing false saves no tutorial mark, so a new folder shows the tutorial.
        Play.Load(folder, false);
        TutorialManager tutorial = TutorialManager.instance;
        Assert.True(tutorial.isTutorialBeingShown && tutorial.tutorialHand.gameObject.activeSelf);
        // In row 2, the first two cells are highlighted and the third is not.
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(c => Grid.instance.rows[2].gridPieces[c].highlightedSpriteRenderer.gameObject.activeSelf));

        Tetrimo other = Play.Slot(2).assignedTetrimo;
        // During the tutorial, pressing a slot the tutorial is not guiding must not start a drag.
        Host.Press(Play.Slot(2).transform.position.x, Play.Slot(2).transform.position.y);
        Assert.False(other.isBeingDragged);
        Host.Release();
        // Slot 0's shape dropped on (0, 0), a cell the tutorial is not guiding to, must leave the
        // board empty.
        Play.Drop(0, 0, 0);
        Assert.Equal(EmptyBoard, Play.Board());

        Play.Drop(0, 2, 0);
        Assert.Same(tutorial.tetrimoDragSteps[1], tutorial.currentTetrimoDragStep);
        // The second guided drop, on (2, 3), clears the tutorial's row. After Host.Settle(1) the
        // board is empty but the tutorial is still shown; it ends only after a full Settle.
        Play.Pointer(Play.Slot(1).transform.position, Play.Cell(2, 3) - new Vector3(0, 1.15f));
        Host.Settle(1);
        Assert.Equal(EmptyBoard, Play.Board());
        Assert.True(tutorial.isTutorialBeingShown);
        Host.Settle();

        Assert.False(tutorial.isTutorialBeingShown || tutorial.tutorialHand.gameObject.activeSelf);
        AssertNewGame();
        // The tutorial is not shown again, even though this launch saves no mark of its own.
        Play.Load(folder, false);
        Assert.False(TutorialManager.instance.isTutorialBeingShown);
    }
}
