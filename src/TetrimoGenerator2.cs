/*
 * Builds a Tetrimo from a TetrimoConfiguration. For each enabled inspector cell it instantiates
 * the piece prefab loaded once in the constructor, places it by row and column, parents it to a
 * new empty GameObject and picks its face. Tetrimo.Initialize then recenters the pieces and adds
 * the collider.
 */
using UnityEngine;

public class TetrimoGenerator2 {

    TetrimoPiece tetrimoPiece;

    public TetrimoGenerator2() {
        tetrimoPiece = Resources.Load<TetrimoPiece>("tetrimo_piece");

    }

    public Tetrimo GenerateTetrimoByConfiguration(TetrimoConfiguration configuration) {
        var tetrimoPiecesInspector = configuration.tetrimoConfiguration.GetTetrimoPieces();
        var tetrimo = GenerateTetrimoGameObject();

        for (int i = 0; i < tetrimoPiecesInspector.Length; i++) {
            var ip = tetrimoPiecesInspector[i];
            if (ip.enabled) {
                var piece = MonoBehaviour.Instantiate(tetrimoPiece);
                // Columns go right and rows go down, in piece-sized steps. For example, column 2
                // and row 1 with a 1-unit piece give (2, -1). The position is set before
                // parenting, while the parent sits at the world origin.
                piece.transform.position = new Vector3(piece.GetWidth() * ip.column, piece.GetHeight() * -ip.row, piece.transform.position.z);
                piece.transform.parent = tetrimo.transform;
                if (configuration.tetrimoConfiguration.useCustomPieceValues) {
                    piece.Initialize(ip.value);
                }
                else {
                    // The integer Range excludes its upper bound, so random faces are indices 3 to
                    // faces.Length - 1.
                    int randomIndex = UnityEngine.Random.Range(3, piece.faces.Length);
                    piece.Initialize(randomIndex);
                }
            }
        }
        tetrimo.Initialize();
        return tetrimo;
    }

    private Tetrimo GenerateTetrimoGameObject() {
        GameObject tetrimoGO = new GameObject();
        tetrimoGO.name = "New Generated Tetrimo (RENAME)";
        Tetrimo tetrimo = tetrimoGO.AddComponent<Tetrimo>();
        return tetrimo;
    }
}
