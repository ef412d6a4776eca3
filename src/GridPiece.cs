/*
 * One grid cell. It holds at most one placed tetrimo piece, reports its collider size for layout
 * and gives a face value for line sums. It also saves and restores its content through
 * GridPieceData.
 */
using UnityEngine;

[System.Serializable]
public class GridPiece : MonoBehaviour
{
    public BoxCollider2D boxColl;

    public SpriteRenderer normalSpriteRenderer;
    public SpriteRenderer highlightedSpriteRenderer;

    public Vector3 spawnPosition;

    public TetrimoPiece placedTetrimoPiece;

    public GameObject cleanRowAnimation;

    void Awake( )
    {
        // GetWidth and GetHeight read this collider's bounds, so it must be set before layout
        // measures the cell.
        boxColl = GetComponentInChildren<BoxCollider2D>( );
    }
    void Start( )
    {
        spawnPosition = transform.position;
        // The collider stays enabled only in the scene named TetrimoGenerator.
        if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene( ).name != "TetrimoGenerator" )
        {
            boxColl.enabled = false;
        }
    }

    void Update( )
    {
    }

    //---- Informacion de los limites del box collider
    public float GetWidth( )
    {
        return boxColl.bounds.size.x;
    }
    public float GetHeight( )
    {
        return boxColl.bounds.size.y;
    }

    public void SetFace( TetrimoPiece piece )
    {
        if ( piece != null )
        {
            piece.transform.SetParent( transform );
            // Drawn two sorting steps above the cell sprite so the piece shows over it.
            piece.SortingOrder = normalSpriteRenderer.sortingOrder + 2;
        }
        else
        {
            if ( placedTetrimoPiece != null )
            {
                // Only a null argument destroys the current piece; passing a new piece replaces
                // the reference without destroying the old one.
                DestroyImmediate( placedTetrimoPiece.gameObject );
            }
        }
        placedTetrimoPiece = piece;
    }

    public bool IsFilled( )
    {
        if ( placedTetrimoPiece == null )
            return false;
        else
            return true;
    }

    public int FaceValue( )
    {
        if ( placedTetrimoPiece != null )
            return placedTetrimoPiece.FaceValue;
        else
            return 0;
    }

    public void DestroySelf( )
    {
        Destroy( gameObject );
    }

    public GridPieceData Serialize( )
    {
        GridPieceData data = new GridPieceData( );
        if ( placedTetrimoPiece != null )
        {
            data.placedTetrimoPiece = placedTetrimoPiece.Serialize( );
            // isFilled tells Deserialize whether to rebuild a piece; an empty cell leaves
            // placedTetrimoPiece unset.
            data.isFilled = true;
        }
        else
        {
            data.isFilled = false;
        }
        return data;
    }

    public void Deserialize( GridPieceData data )
    {
        if ( data.isFilled )
        {
            // A filled record loads the "tetrimo_piece" resource. An empty record leaves the cell
            // untouched, so any old piece stays unless the grid was cleared first.
            placedTetrimoPiece = Instantiate( Resources.Load<TetrimoPiece>( "tetrimo_piece" ) );
            placedTetrimoPiece.transform.parent = transform;
            placedTetrimoPiece.Deserialize( data.placedTetrimoPiece );
        }
    }

    public void Highlight( bool activeState )
    {
        highlightedSpriteRenderer.gameObject.SetActive( activeState );
    }

    public void ShowCleaningAnimation( Vector3 rotation )
    {
        cleanRowAnimation.SetActive( true );
        // Sets the effect's world rotation after turning it on.
        cleanRowAnimation.transform.eulerAngles = rotation;
    }
}

[System.Serializable]
public class GridPieceData
{
    public TetrimoPieceData placedTetrimoPiece;
    public bool isFilled = false;
}
