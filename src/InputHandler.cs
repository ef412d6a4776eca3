using System.Collections;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    bool isDragging = false;
    Tetrimo tetrimoToMove;
    void Start( )
    {

    }

    void Update( )
    {
        if ( Input.GetMouseButtonDown( 0 ) )
        {
            OnMouseButtonDown( );
        }
        if ( Input.GetMouseButtonUp( 0 ) )
        {
            StartCoroutine( OnMouseButtonUp( ) );
        }
        // isDragging stays true while a drop is placed, so the shape follows only a held pointer.
        if ( isDragging && Input.GetMouseButton( 0 ) )
        {
            OnDrag( );
        }
    }

    public void OnDrag( )
    {
        tetrimoToMove.OnDrag( );
    }

    public IEnumerator OnMouseButtonUp( )
    {
        if ( isDragging )
        {
            tetrimoToMove.StopDrag( );

            if ( tetrimoToMove.CanBeReleasedOverGrid( ) )
            {
                //---- Solo guarda el estado del juego en caso de que el usuario no se encuentre en tutorial
                if ( !TutorialManager.instance.isTutorialBeingShown )
                {
                    // The snapshot is taken before the move is applied, so it holds the board as
                    // it was before this placement.
                    GameSerializer.SerializedGameStateBeforeLastMove = GameSerializer.SerializeGameState( );
                }
                SoundsManager.instance.PlayTetrimoPlacement( );
                yield return StartCoroutine( tetrimoToMove.PlaceOverGrid( ) );

                //---- Solo se ejecuta si el usuario no se encuentra en tutorial
                if ( !TutorialManager.instance.isTutorialBeingShown )
                {
                    Grid.instance.RefreshGridCounters( );

                    if ( Grid.instance.AreThereCompletedRowsOrColumns( ) )
                    {
                        // The drop waits for every clear to finish before the game-over check, so
                        // the check sees the board after clearing.
                        yield return StartCoroutine( Grid.instance.ClearAllCompletedRowsAndColumns( ) );
                    }
                    // The game ends only when no tetrimo fits and no new batch is waiting; an
                    // empty spawner would otherwise count as game over before it refills.
                    if ( Grid.instance.IsGameOver( ) && !TetrimoSpawner.instance.HasToSpawnNewTetrimos( ) )
                    {
                        //---- Al finalizar el juego, el atributo queda en falso para que no se retome el estado guardado
                        BramerexGameManager.instance.HasToResumeGameState = false;
                        StartCoroutine( BramerexGameManager.instance.GameOver( 0.0f ) );

                        Debug.Log( "GAME OVER" );
                    }
                    else
                    {
                        if ( TetrimoSpawner.instance.HasToSpawnNewTetrimos( ) )
                        {
                            //---- UNA VEZ COLOCADA LA PIEZA ES NORMAL QUE DEBAN GENERARSE MAS
                            yield return StartCoroutine( TetrimoSpawner.instance.TetrimoSpawnRoutine( true, true ) );
                        }
                        //---- Al final de la corrutina, el atributo queda en true para indicarle al sistema que guarde o continue el estado actual del juego
                        BramerexGameManager.instance.HasToResumeGameState = true;
                        // The game is saved after the refill, so a resumed game starts with the
                        // new tetrimos in place.
                        GameSerializer.SaveCurrentStateToFile( );

                        Debug.Log( "GAME CAN CONTINUE" );
                    }
                }
                else
                {
                    //---- Similar al flujo de arriba, pero sin generar nueva piezas
                    Grid.instance.RefreshGridCounters( );
                    //---- Avisa que se ha colocado la pieza correctamente.
                    TutorialManager.instance.currentTetrimoDragStep.hasBeenCorrectlyDragged = true;
                }
            }
            else
            {
                tetrimoToMove.ReturnToSpawnPoint( 0.1F );
            }
        }
        // The drag flag is reset only after the coroutine's waits finish, so a press during
        // placement does not start a new drag.
        isDragging = false;
        yield return null;
    }

    public void OnMouseButtonDown( )
    {
        if ( !isDragging )
        {
            if ( BramerexGameManager.instance.gameState != BramerexGameManager.GameState.gameover )
            {
                tetrimoToMove = GetClickedTetrimo( );

                if ( tetrimoToMove != null )
                {
                    isDragging = true;
                }
                else
                {
                    isDragging = false;
                }
                // During the tutorial, only the tetrimo for the current step can be dragged.
                if ( TutorialManager.instance.isTutorialBeingShown && tetrimoToMove != TutorialManager.instance.GetCurrentStepClickableTetrimo( ) )
                {
                    isDragging = false;
                }
            }
        }
    }


    public Tetrimo GetClickedTetrimo( )
    {
        Tetrimo selectedTetrimo = null;
        Vector3 mousePosition = Input.mousePosition;

        // z sets the distance from the camera used by ScreenToWorldPoint.
        mousePosition.z = 10;
        Vector3 worldMousePosition = Camera.main.ScreenToWorldPoint( mousePosition );

        // A zero-direction ray only checks the colliders under the point.
        RaycastHit2D hit = Physics2D.Raycast( worldMousePosition, Vector2.zero );

        if ( hit )
        {
            Tetrimo tetrimo = hit.transform.GetComponentInParent<Tetrimo>( );
            TetrimoSpawnPoint tSpawnPoint = hit.transform.GetComponent<TetrimoSpawnPoint>( );
            if ( tetrimo != null )
            {
                selectedTetrimo = tetrimo;
            }
            else if ( tSpawnPoint != null )
            {
                // A click on an empty-looking spawn point picks up the tetrimo assigned to it.
                selectedTetrimo = tSpawnPoint.assignedTetrimo;
                Debug.Log( "Spawn point hit" );
            }
        }
        return selectedTetrimo;
    }
}
