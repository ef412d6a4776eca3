using System.Collections;
using UnityEngine;

//Proposito: Controla el inicio, el fin, el reinicio y el deshacer de la partida
public class BramerexGameManager : MonoBehaviour
{
    public enum GameState
    {
        playing,
        gameover
    }

    public static BramerexGameManager instance;

    public GameState gameState;
    public GameObject gameOverPanel;

    //---- Se guarda en PlayerPrefs para que sobreviva al cierre del juego
    public bool HasToResumeGameState
    {
        get { return PlayerPrefs.GetInt( "HasToResumeGameState", 0 ) == 1; }
        set { PlayerPrefs.SetInt( "HasToResumeGameState", value ? 1 : 0 ); }
    }

    private void Awake( )
    {
        instance = this;
    }

    void Start( )
    {
        if ( !TutorialManager.instance.IsTutorialDone( ) )
        {
            TutorialManager.instance.ShowTutorial( );
        }
        else if ( HasToResumeGameState && GameSerializer.HasSavedGameState( ) )
        {
            GameSerializer.RestoreGameState( GameSerializer.LoadGameStateFromFile( ) );
        }
        else
        {
            NewGame( );
        }
    }

    //---- Boton Restart: tablero vacio, contadores y puntaje en 0 y tres piezas nuevas
    public void NewGame( )
    {
        gameState = GameState.playing;
        gameOverPanel.SetActive( false );
        //---- La partida guardada ya no es la actual
        HasToResumeGameState = false;
        GameSerializer.SerializedGameStateBeforeLastMove = null;
        Grid.instance.ClearGrid( );
        Grid.instance.RefreshGridCounters( );
        ScoreHandler.instance.SetScore( 0 );
        TetrimoSpawner.instance.Reset( );
        SoundsManager.instance.PlayTetrimoSpawn( );
    }

    //---- Boton Undo: vuelve al tablero, las piezas y el puntaje de antes de la ultima jugada
    public void UndoLastMove( )
    {
        if ( GameSerializer.SerializedGameStateBeforeLastMove == null )
            return;

        GameSerializer.RestoreGameState( GameSerializer.SerializedGameStateBeforeLastMove );
        gameState = GameState.playing;
        gameOverPanel.SetActive( false );
        HasToResumeGameState = true;
        GameSerializer.SaveCurrentStateToFile( );
    }

    public IEnumerator GameOver( float delay = 0.5F )
    {
        yield return new WaitForSeconds( delay );
        gameState = GameState.gameover;
        //---- Queda en falso sea cual sea el camino que llamo, para que no se retome una partida terminada
        HasToResumeGameState = false;
        gameOverPanel.SetActive( true );
    }
}
