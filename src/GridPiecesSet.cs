/*
 * Represents one row or one column as an array of cell references. Grid shares each cell between
 * its row set and its column set. A set counts as complete when its face values sum to exactly 21.
 * Clean empties every cell, and Clone builds detached copies for the clear animation.
 */
using UnityEngine;

[System.Serializable]
public class GridPiecesSet
{
    public enum Type
    {
        column,
        row
    }

    public Type setType;
    //---- Arreglo de grilla
    [SerializeField] public GridPiece [ ] gridPieces;
    //---- Asignar la grilla en la que el motor colocara las piezas
    Grid parentGrid;
    /// <summary>
    /// All count slots start null until Grid fills them; GetTotalValue would throw on a null slot.
    /// </summary>
    public GridPiecesSet( int count, Type setType, Grid parentGrid )
    {
        this.setType = setType;
        this.parentGrid = parentGrid;
        //---- guarda las grillas en los arreglos declarados
        gridPieces = new GridPiece [ count ];

    }

    public bool CanBeCleaned( )
    {
        // Only an exact match counts, e.g. 5+6+4+6 = 21 clears the line, while 22 does not.
        if ( GetTotalValue( ) == 21 )
            return true;
        else
            return false;
    }

    public int GetTotalValue( )
    {
        int total = 0;
        foreach ( GridPiece piece in gridPieces )
        {
            total += piece.FaceValue( );
        }
        return total;
    }

    public GridPiecesSet Clone( )
    {
        GridPiecesSet clonedPiecesSet = new GridPiecesSet( gridPieces.Length, setType, parentGrid );

        for ( int i = 0; i < gridPieces.Length; i++ )
        {
            GridPiece clonedPiece = gridPieces [ i ];
            // Instantiating the whole object also copies any child placed piece.
            GridPiece newPiece = Object.Instantiate( clonedPiece.gameObject ).GetComponent<GridPiece>( );

            // The copy takes the original's world position so the animation plays in place.
            newPiece.transform.position = gridPieces [ i ].transform.position;
            if ( newPiece.IsFilled( ) )
            {
                // The face value is copied explicitly onto the copy's placed piece.
                newPiece.placedTetrimoPiece.FaceValue = clonedPiece.placedTetrimoPiece.FaceValue;
            }

            clonedPiecesSet.gridPieces [ i ] = newPiece;
        }
        return clonedPiecesSet;
    }

    public void Clean( )
    {
        foreach ( GridPiece piece in gridPieces )
        {
            piece.SetFace( null );
        }
    }

}
