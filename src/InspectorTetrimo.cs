/*
 * Serializable inspector data for one tetrimo shape. It holds row and column counts, a per-cell
 * array and flags for custom piece values and foldout state.
 */
using System;
using UnityEngine;

[Serializable]

public class InspectorTetrimo
{
    public int rows;
    public int columns;
    [SerializeField] public bool useCustomPieceValues;
    /// <summary>
    /// This field is private but serialized, so outside the inspector it is reached only through
    /// GetTetrimoPieces.
    /// </summary>
    [SerializeField] InspectorTetrimoPiece [ ] tetrimoPieces;
    [SerializeField] public bool foldout;

    public InspectorTetrimo( )
    {
    }
    public InspectorTetrimoPiece [ ] GetTetrimoPieces( )
    {
        return tetrimoPieces;
    }
}

[Serializable]
public class InspectorTetrimoPiece
{
    [SerializeField] public int value;
    [SerializeField] public bool enabled;
    /// <summary>
    /// Position of the cell inside the shape, together with column.
    /// </summary>
    [SerializeField] public int row;
    [SerializeField] public int column;

    public InspectorTetrimoPiece( )
    {
    }
}
