// The start's stand-in for the "Game" scene file and the editor-made prefabs and Resources: it builds
// them as Unity would load them. Missing art is blank.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class GameScene
{
    static readonly Vector3[] slotPositions = { new Vector3(-3.5f, -5), new Vector3(0, -5), new Vector3(3.5f, -5) };

    public static void Load() => Host.LoadScene("Game", Build);

    // Presses at the first point, moves to the second over a few frames and releases.
    public static void Pointer(float x1, float y1, float x2, float y2)
    {
        Host.Press(x1, y1);
        for (int i = 1; i <= 10; i++) Host.Move(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
        Host.Release();
    }

    public static void Drag(float x1, float y1, float x2, float y2)
    {
        Pointer(x1, y1, x2, y2);
        Host.Settle();
    }

    // A shape as the inspector holds it: one string a row, '.' no piece, 'X' a random value, a digit that value.
    public static TetrimoConfiguration Shape(string name, params string[] rows)
    {
        var pieces = new List<InspectorTetrimoPiece>();
        for (int row = 0; row < rows.Length; row++)
            for (int column = 0; column < rows[row].Length; column++)
                pieces.Add(new InspectorTetrimoPiece { row = row, column = column, enabled = rows[row][column] != '.', value = char.IsDigit(rows[row][column]) ? rows[row][column] - '0' : 0 });
        var layout = new InspectorTetrimo { rows = rows.Length, columns = rows[0].Length, useCustomPieceValues = rows.Any(row => row.Any(char.IsDigit)) };
        // The inspector's serialized data fills this private field in Unity.
        typeof(InspectorTetrimo).GetField("tetrimoPieces", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(layout, pieces.ToArray());
        return new TetrimoConfiguration { name = name, tetrimoConfiguration = layout };
    }

    static void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        BuildResources();
        BuildGrid();

        var spawner = new GameObject("TetrimoSpawner").AddComponent<TetrimoSpawner>();
        spawner.scaleFactorOnSpawnPoint = 0.6f;
        spawner.tetrimoConfigurations = new[] {
            Shape("single", "X"), Shape("domino", "XX"), Shape("domino_vertical", "X", "X"), Shape("line", "XXX"),
            Shape("line_vertical", "X", "X", "X"), Shape("corner", "XX", "X."), Shape("square", "XX", "XX") };
        TetrimoSpawnPoint[] slots = slotPositions.Select(position => {
            GameObject slot = Child(spawner.gameObject, "spawn_point", position);
            slot.AddComponent<SpriteRenderer>();
            slot.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
            return slot.AddComponent<TetrimoSpawnPoint>();
        }).ToArray();

        new GameObject("InputHandler").AddComponent<InputHandler>();

        var sounds = new GameObject("SoundsManager");
        sounds.AddComponent<AudioSource>();
        var soundsManager = sounds.AddComponent<SoundsManager>();
        soundsManager.lineCompleted = new AudioClip { name = "line_completed" };
        soundsManager.popSound = new AudioClip { name = "pop" };
        soundsManager.tetrimoSpawn = new AudioClip { name = "tetrimo_spawn" };
        soundsManager.tetrimoPlacement = new AudioClip { name = "tetrimo_placement" };

        var score = new GameObject("ScoreHandler");
        score.AddComponent<ScoreHandler>().scoreText = score.AddComponent<TextMeshPro>();
        score.GetComponent<TextMeshPro>().text = "0";

        var manager = new GameObject("BramerexGameManager").AddComponent<BramerexGameManager>();
        manager.gameOverPanel = Child(manager.gameObject, "game_over_panel", Vector3.zero, false);

        // The tutorial brings the middle row to 21: 5 + 6 from the first slot, then 3 + 3 + 4 from the second.
        var tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        tutorial.tutorialTetrimos = new[] { "tutorial_1", "tutorial_2", "tutorial_3" };
        tutorial.tetrimoDragSteps = new[] { Step(slots[0], 10, 11), Step(slots[1], 12, 13, 14) };
        tutorial.tutorialHandMovements = new[] {
            new TutorialHandMovement { start = slotPositions[0], end = new Vector2(-1.65f, 0) },
            new TutorialHandMovement { start = slotPositions[1], end = new Vector2(1.1f, 0) } };
        tutorial.tutorialHand = new GameObject("TutorialHand").AddComponent<TutorialHand>();
        tutorial.tutorialHand.velocity = 1;
        tutorial.tutorialHand.gameObject.SetActive(false);
    }

    static void BuildResources()
    {
        Sprite blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        for (int face = 7; face <= 9; face++) Host.AddResource("tetrimo_piece_face_" + face, new Texture2D(1, 1));

        var piece = new GameObject("tetrimo_piece").AddComponent<TetrimoPiece>();
        piece.gameObject.AddComponent<BoxCollider2D>();
        piece.pieceSprite = piece.gameObject.AddComponent<SpriteRenderer>();
        piece.faces = Enumerable.Range(0, 10).Select(value => {
            GameObject face = Child(piece.gameObject, "face_" + value, Vector3.zero);
            face.AddComponent<SpriteRenderer>().sprite = blank;
            return face.AddComponent<TetrimoPieceFace>();
        }).ToArray();
        Host.AddResource("tetrimo_piece", piece.gameObject);

        var generator = new TetrimoGenerator2();
        foreach (TetrimoConfiguration shape in new[] { Shape("tutorial_1", "56"), Shape("tutorial_2", "334"), Shape("tutorial_3", "9") })
            Host.AddResource("Tetrimos/" + shape.name, generator.GenerateTetrimoByConfiguration(shape).gameObject);
    }

    static void BuildGrid()
    {
        var cell = new GameObject("grid_piece").AddComponent<GridPiece>();
        cell.gameObject.AddComponent<BoxCollider2D>();
        cell.normalSpriteRenderer = cell.gameObject.AddComponent<SpriteRenderer>();
        cell.highlightedSpriteRenderer = Child(cell.gameObject, "highlighted", Vector3.zero, false).AddComponent<SpriteRenderer>();
        cell.cleanRowAnimation = Child(cell.gameObject, "clean_row_animation", Vector3.zero, false);
        Host.MakeAsset(cell.gameObject);

        var grid = new GameObject("Grid").AddComponent<Grid>();
        grid.rowsCount = grid.columnsCount = 5;
        grid.distanceBetweenGroundPieces = 0.1f;
        grid.gridPiece = cell;
        grid.gameObject.AddComponent<GridAnimator>();
        Child(grid.gameObject, "GridPiecesContainer", Vector3.zero).AddComponent<GridPiecesContainer>();
        for (int i = 0; i < 5; i++)
        {
            Counter(grid, GridPiecesSet.Type.row, i, new Vector3(3.3f, 2.2f - 1.1f * i));
            Counter(grid, GridPiecesSet.Type.column, i, new Vector3(-2.2f + 1.1f * i, 3.3f));
        }
    }

    static void Counter(Grid grid, GridPiecesSet.Type type, int index, Vector3 position)
    {
        var counter = Child(grid.gameObject, type + "_counter_" + index, position).AddComponent<GridCounter>();
        counter.pieceSetType = type;
        counter.pieceSetToCheckIndex = index;
        counter.gameObject.AddComponent<TextMeshPro>().text = "0";
        counter.highlightedGraphic = Child(counter.gameObject, "highlighted", position, false).AddComponent<SpriteRenderer>();
    }

    static TetrimoDragStep Step(TetrimoSpawnPoint slot, params int[] cells)
    {
        var fillable = new InspectorGrid { rows = 5, columns = 5 };
        fillable.gridPieces = Enumerable.Range(0, 25).Select(i => new InspectorTetrimoPiece { row = i / 5, column = i % 5, enabled = cells.Contains(i) }).ToArray();
        return new TetrimoDragStep { clickableTetrimoSpawnPoint = slot, clickableGridPieces = fillable };
    }

    static GameObject Child(GameObject parent, string name, Vector3 position, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.position = position;
        child.SetActive(active);
        return child;
    }
}
