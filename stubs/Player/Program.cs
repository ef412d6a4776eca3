// The start: loads the Game scene in the data folder, runs the typed commands and prints the screen
// as text after each one.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    const string Help = "commands: drag X1 Y1 X2 Y2, restart, undo, show, quit";

    public static void Main(string[] args)
    {
        Application.persistentDataPath = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".block-puzzle");
        Directory.CreateDirectory(Application.persistentDataPath);
        GameScene.Load();
        Host.Settle();
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Run(line));
    }

    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Skip(1).Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        switch (words.FirstOrDefault())
        {
            case "drag" when numbers.Length == 4 && !numbers.Any(float.IsNaN):
                GameScene.Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
                break;
            case "restart":
                BramerexGameManager.instance.NewGame();
                Host.Settle();
                break;
            case "undo":
                BramerexGameManager.instance.UndoLastMove();
                Host.Settle();
                break;
            case "show":
                break;
            default:
                return Help;
        }
        return Screen();
    }

    static string Screen()
    {
        var screen = new StringBuilder();
        screen.AppendLine("score: " + ScoreHandler.instance.scoreText.text);
        screen.AppendLine("state: " + BramerexGameManager.instance.gameState);
        TutorialManager tutorial = TutorialManager.instance;
        if (tutorial.isTutorialBeingShown)
            screen.AppendLine($"tutorial: step {Array.IndexOf(tutorial.tetrimoDragSteps, tutorial.currentTetrimoDragStep) + 1} of {tutorial.tetrimoDragSteps.Length}");
        screen.AppendLine("board (a row a line from the top: its y, its cells, | its counter; * highlighted, . empty):");
        Grid grid = Grid.instance;
        for (int row = 0; row < grid.rows.Length; row++)
        {
            screen.Append("  y " + Number(grid.rows[row].gridPieces[0].transform.position.y).PadLeft(5) + ":  ");
            foreach (GridPiece cell in grid.rows[row].gridPieces)
                screen.Append(((cell.IsFilled() ? cell.FaceValue().ToString() : ".") + (cell.highlightedSpriteRenderer.gameObject.activeSelf ? "*" : "")).PadRight(4));
            screen.AppendLine("| " + Counter(GridPiecesSet.Type.row, row));
        }
        screen.AppendLine("  column x:        " + string.Join(" ", grid.columns.Select(column => Number(column.gridPieces[0].transform.position.x))));
        screen.AppendLine("  column counters: " + string.Join(" ", grid.columns.Select((column, i) => Counter(GridPiecesSet.Type.column, i))));
        TetrimoSpawnPoint[] slots = TetrimoSpawner.instance.tetrimoSpawnPoints;
        for (int i = 0; i < slots.Length; i++)
        {
            Tetrimo shape = slots[i].assignedTetrimo;
            screen.AppendLine($"slot {i + 1} at {Position(slots[i].transform)}: " + (shape == null ? "empty"
                : string.Join(", ", shape.tetrimoPieces.Select(piece => piece.FaceValue + " at " + Position(piece.transform)))));
        }
        if (tutorial.tutorialHand.gameObject.activeSelf)
            screen.AppendLine("hand at " + Position(tutorial.tutorialHand.transform));
        return screen.ToString();
    }

    static string Counter(GridPiecesSet.Type type, int index)
    {
        GridCounter counter = Grid.instance.gridCounters.First(c => c.pieceSetType == type && c.pieceSetToCheckIndex == index);
        return counter.GetComponent<TMPro.TextMeshPro>().text + (counter.highlightedGraphic.gameObject.activeSelf ? "*" : "");
    }

    static string Position(Transform transform) => $"({Number(transform.position.x)}, {Number(transform.position.y)})";

    static string Number(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
