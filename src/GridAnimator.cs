/*
 * Plays the line-clear animation for a row or column of grid pieces. It walks the pieces in order:
 * filled ones are recolored, grown and shrunk to nothing, and empty ones show a sweep effect. Each
 * piece object is destroyed after its step. Every step is yielded, so a piece's animation ends
 * before the next one starts. Grid passes a clone here after emptying the real line, so the
 * destroyed objects are copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridAnimator : MonoBehaviour
{
    /// <summary>
    /// Body color set on a filled piece's placed tetrimo piece just before it shrinks away.
    /// </summary>
    public Color tetrimoPieceColorOnClean;
    /// <summary>
    /// Face color set on the same placed piece through SetFaceColor during the shrink.
    /// </summary>
    public Color tetrimoPieceDotsColorOnClean;

    //---- Animacion de limpieza de linea
    public IEnumerator DOCleanAnimation( GridPiecesSet piecesSet )
    {
        SoundsManager.instance.PlayLineCompleted( );
        foreach ( GridPiece piece in piecesSet.gridPieces )
        {
            if ( piece.IsFilled( ) )
            {
                SoundsManager.instance.PlayPopSound( );
                yield return StartCoroutine( DisappearAnim( piece ) );
            }
            else
            {
                // An empty cell's sweep effect is turned 270 degrees on z for a column and left
                // unrotated for a row.
                if ( piecesSet.setType == GridPiecesSet.Type.column )
                {
                    piece.ShowCleaningAnimation( new Vector3( 0, 0, 270 ) );
                }
                else
                {

                    piece.ShowCleaningAnimation( new Vector3( 0, 0, 0 ) );
                }
                // Each empty cell adds a quarter second, so a line's total time depends on how
                // many of its cells are empty.
                yield return new WaitForSeconds( 0.25F );
            }
            // Both branches reach this, so every piece in the set is destroyed.
            piece.DestroySelf( );
        }

    }

    private IEnumerator DisappearAnim( GridPiece piece )
    {
        if ( piece.IsFilled( ) )
        {
            piece.placedTetrimoPiece.SetPieceColor( tetrimoPieceColorOnClean );
            piece.placedTetrimoPiece.SetFaceColor( tetrimoPieceDotsColorOnClean );

            float animTime = 0.15F;
            Vector3 startScale = piece.transform.localScale;
            // There are two 0.15 s phases, e.g. a scale of 1 grows to 1.2, then drops to 0, for
            // 0.3 s per filled piece.
            Vector3 targetScale = startScale * 1.2F;
            yield return StartCoroutine( BramerexTweener.LerpVector( animTime, startScale, targetScale, ( Vector3 newVector ) =>
            {
                piece.transform.localScale = newVector;
            } ) );

            animTime = 0.15F;
            // The second phase starts from the scale the first tween actually left.
            startScale = piece.transform.localScale;
            targetScale = Vector3.zero;
            yield return StartCoroutine( BramerexTweener.LerpVector( animTime, startScale, targetScale, ( Vector3 newVector ) =>
            {
                piece.transform.localScale = newVector;
            } ) );
        }
    }
}
