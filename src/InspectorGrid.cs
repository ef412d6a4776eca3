/*
 * Serializable inspector data describing a grid. It holds a row and column count, a per-cell array
 * and a foldout flag; InspectorGridPiece holds a cell's enabled flag and position.
 */
using System;
using UnityEngine;

[Serializable]
public class InspectorGrid
{
    /// <summary>
    /// These counts are not checked against the length of gridPieces.
    /// </summary>
    public int rows;
    public int columns;
    [SerializeField] public InspectorTetrimoPiece [ ] gridPieces;
    [SerializeField] public bool foldout;

    public InspectorGrid( )
    {
    }

    public InspectorTetrimoPiece [ ] GetInspectorGridPiece( )
    {
        return gridPieces;
    }
}

[Serializable]
public class InspectorGridPiece
{
    [SerializeField] public bool enabled;
    [SerializeField] public int row;
    [SerializeField] public int column;

    public InspectorGridPiece( )
    {
    }
}
