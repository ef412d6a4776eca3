/*
 * Gathers the grid, the spawner's slots and the score into one GameStateData, writes it as JSON to
 * a file in the persistent data folder, and reads it back. RestoreGameState hands each part to its
 * owner's Deserialize or SetScore, so the Grid, TetrimoSpawner and ScoreHandler instances must
 * already exist. The in-memory copy from before the last move is kept apart from the file.
 */
using System;
using System.IO;
using UnityEngine;

//Proposito: Guarda, lee y restaura el estado de la partida (grilla, piezas generadas y puntaje)
public static class GameSerializer
{
    //---- Lo llena InputHandler antes de cada jugada; lo usa el boton Undo
    public static GameStateData SerializedGameStateBeforeLastMove;

    static string SaveFilePath
    {
        // Every save uses this one fixed name, so each write replaces the previous file.
        get { return Path.Combine( Application.persistentDataPath, "game_state.json" ); }
    }

    public static GameStateData SerializeGameState( )
    {
        GameStateData data = new GameStateData( );
        data.grid = Grid.instance.Serialize( );
        data.tetrimoSpawner = TetrimoSpawner.instance.Serialize( );
        data.score = ScoreHandler.instance.score;
        return data;
    }

    public static void SaveCurrentStateToFile( )
    {
        File.WriteAllText( SaveFilePath, JsonUtility.ToJson( SerializeGameState( ) ) );
    }

    public static bool HasSavedGameState( )
    {
        return File.Exists( SaveFilePath );
    }

    public static GameStateData LoadGameStateFromFile( )
    {
        // Callers check HasSavedGameState first, because File.ReadAllText throws
        // FileNotFoundException when the file is missing.
        return JsonUtility.FromJson<GameStateData>( File.ReadAllText( SaveFilePath ) );
    }

    public static void RestoreGameState( GameStateData data )
    {
        Grid.instance.Deserialize( data.grid );
        TetrimoSpawner.instance.Deserialize( data.tetrimoSpawner );
        ScoreHandler.instance.SetScore( data.score );
    }
}

[Serializable]
public class GameStateData
{
    public GridData grid;
    public TetrimoSpawnerData tetrimoSpawner;
    public int score;
}
