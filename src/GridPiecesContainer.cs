using UnityEngine;

public class GridPiecesContainer : MonoBehaviour
{
    void Start( )
    {

    }

    void Update( )
    {
    }

    public Vector3 GetCenterPosition( )
    {
        //---- capturando piezas de la grilla
        GridPiece [ ] gridPieces = Grid.instance.gridPieces.ToArray( );
        //---- punto inicial de referencia
        Vector3 newCenter = new Vector3( );
        //---- suma de las posiciones de todas las piezas
        foreach ( GridPiece piece in gridPieces )
        {
            newCenter += piece.transform.localPosition;
        }
        // This is the mean of the cells' local positions; with an empty grid the division gives
        // NaN.
        return newCenter / gridPieces.Length;
    }

    public void MoveToCenter( )
    {
        // The container is shifted by the mean position, so the middle of the board ends up at the
        // container's origin.
        Vector3 newPosition = transform.localPosition - GetCenterPosition( );
        transform.localPosition = newPosition;
    }
}
