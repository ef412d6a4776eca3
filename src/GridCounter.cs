/*
 * Shows, as text, the face-value sum of one grid row or column, chosen by pieceSetType and
 * pieceSetToCheckIndex, and toggles a highlight graphic. Grid.instance must already have built its
 * rows and columns before RefreshValues runs.
 */
using TMPro;
using UnityEngine;

public class GridCounter : MonoBehaviour
{
    TextMeshPro text;

    public GridPiecesSet.Type pieceSetType;
    /// <summary>
    /// Must be below the row or column count for pieceSetType, or the array lookup throws.
    /// </summary>
    public int pieceSetToCheckIndex;
    public SpriteRenderer highlightedGraphic;
    private void Awake( )
    {
        text = GetComponentInChildren<TextMeshPro>( true );
    }

    public void RefreshValues( )
    {
        // A counter on an inactive object has not run Awake yet.
        if ( text == null ) text = GetComponentInChildren<TextMeshPro>( true );
        if ( pieceSetType == GridPiecesSet.Type.row )
        {
            text.text = Grid.instance.rows [ pieceSetToCheckIndex ].GetTotalValue( ).ToString( );
        }
        if ( pieceSetType == GridPiecesSet.Type.column )
        {
            text.text = Grid.instance.columns [ pieceSetToCheckIndex ].GetTotalValue( ).ToString( );

        }
    }

    public void Highlight( bool activeState )
    {
        highlightedGraphic.gameObject.SetActive( activeState );
    }

}
