using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//Proposito: Clase que genera la grilla donde se van colocando las piezas y los elementos en ella
public class Grid : MonoBehaviour
{
    [SerializeField] public static Grid instance;

    [SerializeField] public int rowsCount, columnsCount;

    public GridCounter[] gridCounters;

    //---- Grid data structures
    [SerializeField] public GridPiecesSet[] rows, columns;
    //---- Contiene los objetos reales de la grilla
    [SerializeField] public List<GridPiece> gridPieces;

    [SerializeField] public float distanceBetweenGroundPieces;

    [SerializeField] public GridPiece gridPiece;
    GridPiecesContainer gridPiecesContainer;
    GridAnimator gridAnimator;

    private void Awake()
    {
        instance = this;
        //---- Contenedor donde estan ubicadas todas las piezas de la grilla
        gridPiecesContainer = GetComponentInChildren<GridPiecesContainer>( );
        // Inactive counters are collected too, so they can still be refreshed and highlighted.
        gridCounters = GetComponentsInChildren<GridCounter>( true );

        gridAnimator = GetComponent<GridAnimator>( );

        GenerateGrid( );
    }
    private void Start( )
    {

    }
    void Update( )
    {
    }

    //---- crea o construye la grilla instanciando GridPiece a lo largo de filas y columnas - la separacion entre ellas es editable a lo largo y alto
    public void GenerateGrid( )
    {
        //---- Inicializacion de las filas de la grilla
        rows = Enumerable.Range( 0, rowsCount ).Select( i => new GridPiecesSet( columnsCount, GridPiecesSet.Type.row, this ) ).ToArray( );
        //---- Inicializacion de las columnas de la grilla
        columns = Enumerable.Range( 0, columnsCount ).Select( i => new GridPiecesSet( rowsCount, GridPiecesSet.Type.column, this ) ).ToArray( );

        //---- Instaciacion de las piezas de cada fila y columna
        gridPieces = new List<GridPiece>( );
        for ( int i = 0; i < rowsCount; i++ )
        {
            GenerateRow( i );
        }

        //---- Alineando el contenedor en la posicion (0,0,0)
        gridPiecesContainer.MoveToCenter( );
    }

    //---- instancia los objetos que crean la fila tomando el prefab GridPiece
    //---- se edita la posicion de cada pieza de grilla
    //---- se coloca un nombre editable con "llamados " a que pieza y cuales son
    /// <summary>
    /// / Genera un serie de <see cref="GridPiece"/> para formar una fila horizontal.
    /// </summary>
    /// <remarks>
    ///  Estos piensos se instanciaran según <see cref="GridPiece"/> que asigna dentro del editor de Unity.
    /// </remarks>
    /// <param name="rowsIndex">Indica que número de fila se tiene que generar.</param>
    private void GenerateRow( int rowsIndex )
    {
        for ( int i = 0; i < columnsCount; i++ )
        {
            //---- genera la instancia del prefab para x columnas en la fila
            GridPiece instantiatedGridPiece = Instantiate( gridPiece.gameObject ).GetComponent<GridPiece>( );
            //---- La instancia es hija del contenedor que agrupa las columnas para centrar el tablero en el centro de la pantalla
            instantiatedGridPiece.transform.SetParent( gridPiecesContainer.transform );
            //---- lo posiciona a partir de la posicion del prefab y diferencia cada col.
            Vector3 gridPiecePosition = instantiatedGridPiece.transform.position;
            // Each cell is offset from the container by its collider width plus the gap; with
            // width 1 and gap 0.1, column 3 sits at x = 3.3.
            gridPiecePosition.x = ( instantiatedGridPiece.GetWidth( ) + distanceBetweenGroundPieces ) * i;
            // Rows go downward, so row 2 with height 1 and gap 0.1 sits at y = -2.2.
            gridPiecePosition.y = ( instantiatedGridPiece.GetHeight( ) + distanceBetweenGroundPieces ) * -rowsIndex;
            instantiatedGridPiece.transform.position = gridPiecePosition;
            //---- renombra el objeto a gusto con que fila y columna esta asociado
            instantiatedGridPiece.name = " piece_row_" + rowsIndex + " piece_col_" + i;
            //---- introduce el objeto instanciado en la grilla
            rows[rowsIndex].gridPieces[i] = instantiatedGridPiece;
            // The same GridPiece object is shared by its row set and its column set, so clearing
            // one also empties that cell for the other.
            columns[i].gridPieces[rowsIndex] = instantiatedGridPiece;
            //---- Agrega el objeto instanciado en la lista general del tablero
            gridPieces.Add( instantiatedGridPiece );
        }
    }

    //---- Detecta si ningun tetrimo generado puede entrar en la grilla
    public bool IsGameOver( )
    {
        bool canGameContinue = true;
        foreach ( Tetrimo tetrimo in TetrimoSpawner.instance.spawnedTetrimos )
        {
            //---- Si el tetrimo existe, se verifica si en la grilla hay espacio para que encaje la pieza que contiene
            if ( tetrimo != null )
            {
                if ( tetrimo.CanFitInGrid( ) )
                {
                    canGameContinue = false;
                    break;
                }
            }
        }

        return canGameContinue;
    }

    /// <summary>
    /// A row and a column through the same cell can both be listed; ClearAllCompletedRowsAndColumns
    /// cleans each line before counting the next, so that cell's point is counted once.
    /// </summary>
    public List<GridPiecesSet> GetCompletedRowsAndColumns( )
    {
        List<GridPiecesSet> rowsAndColumnsToClean = new List<GridPiecesSet>( );

        foreach ( GridPiecesSet row in rows )
        {
            if ( row.CanBeCleaned( ) )
            {
                rowsAndColumnsToClean.Add( row );
            }
        }

        foreach ( GridPiecesSet column in columns )
        {
            if ( column.CanBeCleaned( ) )
            {
                rowsAndColumnsToClean.Add( column );
            }
        }
        return rowsAndColumnsToClean;
    }

    public bool AreThereCompletedRowsOrColumns( )
    {
        if ( GetCompletedRowsAndColumns( ).Count > 0 )
            return true;

        return false;
    }

    /// <summary>
    /// Points are the filled cells in every cleared line, plus 5 when more than one line clears at
    /// once; for example, two full lines of 4 give 4 + 4 + 5 = 13.
    /// </summary>
    public IEnumerator ClearAllCompletedRowsAndColumns( )
    {
        List<GridPiecesSet> rowsAndColumnsToClean = GetCompletedRowsAndColumns( );
        SoundsManager.instance.PlayLineCompleted( );

        int pointsToAdd = 0;
        List<IEnumerator> cleanAnimations = new List<IEnumerator>( );
        foreach ( GridPiecesSet rowAndColumnToUpdate in rowsAndColumnsToClean )
        {
            foreach ( GridPiece piece in rowAndColumnToUpdate.gridPieces )
            {
                if ( piece.IsFilled( ) )
                {
                    pointsToAdd++;
                }
            }

            // The clone is taken before Clean, because the animation needs copies that still show
            // the faces that Clean destroys.
            GridPiecesSet pieceSetClone = rowAndColumnToUpdate.Clone( );
            rowAndColumnToUpdate.Clean( );
            cleanAnimations.Add( gridAnimator.DOCleanAnimation( pieceSetClone ) );
        }
        CoroutineExecutor coroutineExecutor = new CoroutineExecutor( this );
        coroutineExecutor.ExecuteCoroutines( cleanAnimations.ToArray( ) );
        yield return coroutineExecutor.WaitForAllCoroutines(
            ( ) =>
            {
                if ( rowsAndColumnsToClean.Count > 1 )
                {
                    pointsToAdd += 5;
                }
                ScoreHandler.instance.increaseScore( pointsToAdd );

                RefreshGridCounters( );

                // Checks again after scoring and starts another pass when the new state still
                // holds a line that sums to 21.
                if ( AreThereCompletedRowsOrColumns( ) )
                {
                    StartCoroutine( ClearAllCompletedRowsAndColumns( ) );
                }
            } );
    }

    public void ClearGrid( )
    {
        foreach ( GridPiece piece in gridPieces )
        {
            piece.SetFace( null );
        }
    }

    public void RefreshGridCounters( )
    {
        foreach ( GridCounter counter in gridCounters )
        {
            counter.RefreshValues( );
        }
    }

    public GridData Serialize( )
    {
        GridData gridData = new GridData( );
        gridData.gridPiecesData = new GridPieceData [ gridPieces.Count ];
        for ( int i = 0; i < gridPieces.Count; i++ )
        {
            gridData.gridPiecesData [ i ] = gridPieces [ i ].Serialize( );
        }
        return gridData;
    }
    /// <summary>
    /// The saved array is read by index in the same order gridPieces was built, row by row, so the
    /// saved board must have the same size.
    /// </summary>
    public void Deserialize( GridData data )
    {
        // Existing faces are removed first, because Deserialize only adds pieces to cells marked
        // filled.
        ClearGrid( );
        for ( int i = 0; i < gridPieces.Count; i++ )
        {
            gridPieces [ i ].Deserialize( data.gridPiecesData [ i ] );
        }
        RefreshGridCounters( );
    }

    public void TurnOffHighlightedGridPieces( )
    {
        foreach ( GridPiece gridPiece in gridPieces )
        {
            gridPiece.Highlight( false );
        }
    }
    public void HighlightGridPieces( HashSet<GridPiece> gridPiecesToEnlight )
    {
        foreach ( GridPiece gridPiece in gridPiecesToEnlight )
        {
            gridPiece.Highlight( true );
        }
    }

    public void TurnOffHighligthedCounters( )
    {
        foreach ( GridCounter counter in gridCounters )
        {
            counter.Highlight( false );
        }
    }

    public void HighlightGridCounter( GridPiecesSet.Type pieceSetToWatchType, int index )
    {
        foreach ( GridCounter counter in gridCounters )
        {
            if ( counter.pieceSetType == pieceSetToWatchType && counter.pieceSetToCheckIndex == index )
            {
                counter.Highlight( true );
            }
        }
    }
}

[Serializable]
public class GridData
{
    public GridPieceData [ ] gridPiecesData;
}
