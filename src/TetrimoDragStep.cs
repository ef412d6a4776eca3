/*
 * A tutorial step naming the spawn point and grid cells the player may use. Initalize resets the
 * done flag before reuse, and the wait coroutine blocks until other code sets
 * hasBeenCorrectlyDragged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TetrimoDragStep 
{
	public TetrimoSpawnPoint clickableTetrimoSpawnPoint;
	public InspectorGrid clickableGridPieces;
    public System.Action onTetrimoPlaced;
    public bool hasBeenCorrectlyDragged;

    public void Initalize() {
        hasBeenCorrectlyDragged = false;
    }

    /// <summary>
    /// Maps enabled inspector entries by index onto Grid.instance.gridPieces. It therefore relies
    /// on both lists sharing the same order, with the grid list at least as long.
    /// </summary>
    public HashSet<GridPiece> GetFillableGridPieces() {

		HashSet<GridPiece> fillableGridPieces = new HashSet<GridPiece>();

		for (int i = 0; i < clickableGridPieces.gridPieces.Length; i++) {
			if (clickableGridPieces.gridPieces[i].enabled) {
				fillableGridPieces.Add(Grid.instance.gridPieces[i]);
			}
		}

		return fillableGridPieces;
	}

	public Coroutine WaitForTetrimoCorrectlyDragged(MonoBehaviour caller) {
		return caller.StartCoroutine(DOWaitForTetrimoCorrectlyDragged());
	}

	private IEnumerator DOWaitForTetrimoCorrectlyDragged() {
		yield return new WaitUntil(() => hasBeenCorrectlyDragged);
 	}
}
