using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the start's Game scene in a data folder and plays it with the stand-in's pointer.
static class Play
{
    public static string NewFolder() => Directory.CreateTempSubdirectory("block-puzzle-").FullName;

    // What the game wrote to the log (the stand-in's sounds among it) since the last load.
    public static StringWriter Log;

    // With shapes given, the spawner draws only from them; without the tutorial, its mark is saved first.
    public static void Load(string folder, bool tutorialDone = true, params TetrimoConfiguration[] shapes)
    {
        Application.persistentDataPath = folder;
        Console.SetError(Log = new StringWriter());
        if (tutorialDone) PlayerPrefs.SetInt("TutorialDone", 1);
        GameScene.Load();
        if (shapes.Length > 0) TetrimoSpawner.instance.tetrimoConfigurations = shapes;
        Host.Settle();
    }

    public static Vector3 Cell(int row, int column) => Grid.instance.rows[row].gridPieces[column].transform.position;

    public static TetrimoSpawnPoint Slot(int slot) => TetrimoSpawner.instance.tetrimoSpawnPoints[slot];

    // Drops the slot's shape so that its first piece lands on the cell: the shape rides above the
    // pointer by half its height plus 1.15.
    public static void Drop(int slot, int row, int column)
    {
        Tetrimo shape = Slot(slot).assignedTetrimo;
        Vector3 first = shape.tetrimoPieces[0].transform.localPosition, cell = Cell(row, column), from = Slot(slot).transform.position;
        float halfHeight = (shape.tetrimoPieces.Max(p => p.transform.localPosition.y) - shape.tetrimoPieces.Min(p => p.transform.localPosition.y)) / 2;
        GameScene.Drag(from.x, from.y, cell.x - first.x, cell.y - first.y - halfHeight - 1.15f);
    }

    // Presses, moves and releases without letting the game settle.
    public static void Pointer(Vector3 from, Vector3 to) => GameScene.Pointer(from.x, from.y, to.x, to.y);

    // Rows from the top, separated by '/': a digit a filled cell, '.' an empty one.
    public static string Board() =>
        string.Join("/", Grid.instance.rows.Select(row => string.Concat(row.gridPieces.Select(cell => cell.IsFilled() ? cell.FaceValue().ToString() : "."))));

    // Puts the board in place through the game's own restore path.
    public static void SetBoard(string board) => Grid.instance.Deserialize(new GridData {
        gridPiecesData = board.Replace("/", "").Select(c => new GridPieceData { isFilled = c != '.', placedTetrimoPiece = new TetrimoPieceData { faceValue = c - '0' } }).ToArray() });
}
