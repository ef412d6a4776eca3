using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tutorial on the first launch, one TetrimoDragStep at a time, and then starts a normal
/// game.
/// </summary>
public class TutorialManager : MonoBehaviour {

    public static TutorialManager instance;

    public bool isTutorialBeingShown;
    public TetrimoDragStep currentTetrimoDragStep;
    public TetrimoDragStep[] tetrimoDragSteps;
    // One movement of the hand per step, from the step's slot to its cells.
    public TutorialHandMovement[] tutorialHandMovements;
    public TutorialHand tutorialHand;
    // Names of the shapes under Resources/Tetrimos, one per spawn slot.
    public string[] tutorialTetrimos;

    void Awake() {
        instance = this;
    }

    public bool IsTutorialDone() {
        return PlayerPrefs.GetInt("TutorialDone", 0) == 1;
    }

    public void ShowTutorial() {
        StartCoroutine(DOShowTutorial());
    }

    private IEnumerator DOShowTutorial() {
        isTutorialBeingShown = true;
        // The slots are filled first, because SetSpawnedTetrimosByConfiguration replaces their shapes.
        TetrimoSpawner.instance.Reset();
        TetrimoSpawner.instance.SetSpawnedTetrimosByConfiguration(tutorialTetrimos);

        for (int i = 0; i < tetrimoDragSteps.Length; i++) {
            currentTetrimoDragStep = tetrimoDragSteps[i];
            currentTetrimoDragStep.Initalize();

            HashSet<GridPiece> fillableGridPieces = currentTetrimoDragStep.GetFillableGridPieces();
            Grid.instance.HighlightGridPieces(fillableGridPieces);
            foreach (var gridPiece in fillableGridPieces) {
                int rowIndex = Grid.instance.gridPieces.IndexOf(gridPiece) / Grid.instance.columnsCount;
                Grid.instance.HighlightGridCounter(GridPiecesSet.Type.row, rowIndex);
            }
            tutorialHand.MoveFromTo(tutorialHandMovements[i].start, tutorialHandMovements[i].end);

            yield return currentTetrimoDragStep.WaitForTetrimoCorrectlyDragged(this);

            Grid.instance.TurnOffHighlightedGridPieces();
            Grid.instance.TurnOffHighligthedCounters();
            if (currentTetrimoDragStep.onTetrimoPlaced != null) currentTetrimoDragStep.onTetrimoPlaced();

            if (Grid.instance.AreThereCompletedRowsOrColumns()) {
                yield return StartCoroutine(Grid.instance.ClearAllCompletedRowsAndColumns());
            }
        }

        PlayerPrefs.SetInt("TutorialDone", 1);
        tutorialHand.Hide();
        isTutorialBeingShown = false;
        BramerexGameManager.instance.NewGame();
    }

    public Tetrimo GetCurrentStepClickableTetrimo() {
        return currentTetrimoDragStep.clickableTetrimoSpawnPoint.assignedTetrimo;
    }

    public bool CanGridPieceBeFilledAtCurrentStep(GridPiece gridPiece) {
        return currentTetrimoDragStep.GetFillableGridPieces().Contains(gridPiece);
    }
}
