/*
 * A draggable multi-cell piece. Initialize collects the child TetrimoPiece objects, caches their
 * bounds, recenters them on the pivot and adds a box collider that covers them. OnDrag starts a
 * coroutine that restores originalScale and makes the piece follow the pointer, offset above it,
 * until StopDrag clears isBeingDragged. On release, CanBeReleasedOverGrid matches each piece to
 * its nearest grid cell and rejects the drop if any cell is filled, blocked by the tutorial or
 * shared by two pieces. PlaceOverGrid then animates the pieces into their cells and destroys this
 * object, while ReturnToSpawnPoint slides and shrinks it back. The two routine fields keep a drag
 * and a return from driving the transform at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tetrimo : MonoBehaviour {

    public TetrimoPiece[] tetrimoPieces;
    /// <summary>
    /// Captured in Initialize, before TetrimoSpawner multiplies the scale down. originalScale is
    /// therefore the full size used while dragging, and the spawn-point size is originalScale times
    /// scaleFactorOnSpawnPoint.
    /// </summary>
    public Vector3 originalScale, originalPos;

    /// <summary>
    /// World-space bounds cached in Initialize before the pieces are recentered. GetFollowMousePos
    /// uses only the y gap between the centroid and the minimum, which recentering does not change.
    /// </summary>
    private Vector3[] _minAndMaxPoints;
    private Vector3 _centroid;
    public bool isBeingDragged;
    public TetrimoSpawnPoint assignedSpawnPoint;
    public IEnumerator OnReturnToSpawnPointRoutine;
    public IEnumerator OnDragRoutine;

    /// <summary>
    /// Reads the first piece only but writes every piece, so it needs at least one piece. It stays
    /// consistent as long as pieces are changed only through this setter.
    /// </summary>
    private int SortingOrder {
        get { return tetrimoPieces[0].SortingOrder; }
        set {
            foreach (var tetrimoPiece in tetrimoPieces) {
                tetrimoPiece.SortingOrder = value;
            }
        }
    }

    public void Initialize() {
        tetrimoPieces = GetChildTetrimoPieces();
        originalScale = transform.localScale;
        originalPos = transform.localPosition;

        // With no pieces, the bounds stay unset, and GetFollowMousePos reads them.
        if (tetrimoPieces.Count() > 0) {
            var targets = tetrimoPieces.Select(tetrimoPiece => tetrimoPiece.transform).ToList();
            _minAndMaxPoints = GetMinAndMaxPoints(targets);
            _centroid = FindCentroid(targets);
        }

        // Centering runs before the collider is built, so the collider, whose offset is left at
        // zero, sits around the recentered pieces.
        MoveTetrimoPiecesToCenter();
        GenerateCollider();
    }

    public TetrimoPiece[] GetChildTetrimoPieces() {
        return GetComponentsInChildren<TetrimoPiece>();
    }

    public void GenerateCollider() {
        List<Transform> targets = new List<Transform>();
        foreach (var tetrimoPiece in tetrimoPieces) {
            targets.Add(tetrimoPiece.transform);
        }
        Vector3[] minAndMax = GetMinAndMaxPoints(targets);
        Vector3 min = minAndMax[0];
        Vector3 max = minAndMax[1];
        BoxCollider2D coll = gameObject.AddComponent<BoxCollider2D>();
        // Adds one piece's collider size to the spread between piece centers, so the box reaches
        // the outer edges. For example, three 1-wide pieces at x = -1, 0 and 1 give a width of 2 +
        // 1 = 3.
        coll.size = new Vector2(max.x - min.x + tetrimoPieces[0].GetColliderSize().x , max.y - min.y + tetrimoPieces[0].GetColliderSize().x);
    }

    /// <summary>
    /// Works on world positions. The shown callers run it while the new Tetrimo object still sits
    /// at the world origin, so the pieces end up centered on the Tetrimo's pivot.
    /// </summary>
    public void MoveTetrimoPiecesToCenter() {
        List<Transform> targets = new List<Transform>();
        foreach (var tetrimoPiece in tetrimoPieces) {
            targets.Add(tetrimoPiece.transform);
        }
        Vector3 targetCenter = FindCentroid(targets);
        foreach (var target in targets) {
            target.position -= targetCenter;
        }
    }

    /// <summary>
    /// Returns {min, max} per axis; these may not be an actual piece position. The list must be
    /// non-empty. For example, (0,0,0), (1,-1,0) and (-1,0,0) give min (-1,-1,0) and max (1,0,0).
    /// </summary>
    public Vector3[] GetMinAndMaxPoints(List<Transform> targets) {
        var theMin = targets[0].position;
        var theMax = targets[0].position;
        for (int i = 1; i < targets.Count; i++) {
            Vector3 pos = targets[i].position;
            if (pos.x < theMin.x) theMin.x = pos.x;
            if (pos.x > theMax.x) theMax.x = pos.x;
            if (pos.y < theMin.y) theMin.y = pos.y;
            if (pos.y > theMax.y) theMax.y = pos.y;
            if (pos.z < theMin.z) theMin.z = pos.z;
            if (pos.z > theMax.z) theMax.z = pos.z;
        }
        Vector3[] sizes = { theMin, theMax };
        return sizes;
    }

    /// <summary>
    /// Returns the center of the bounding box, not the mean of the positions. For example, x values
    /// 0, 0 and 2 give 1 rather than 0.67.
    /// </summary>
    private Vector3 FindCentroid(List<Transform> targets) {
        Vector3[] minAndMax = GetMinAndMaxPoints(targets);
        Vector3 min = minAndMax[0];
        Vector3 max = minAndMax[1];
        return min + 0.5f * (max - min);
    }

    public void FollowInput() {
        Vector3 followMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        followMousePos.z = originalPos.z;
        transform.position = followMousePos;
    }

    /// <summary>
    /// Has a side effect: each piece's lastNearestGridPiece is overwritten, and
    /// FillNearestGridPieces later relies on those values. One filled cell, or a cell the current
    /// tutorial step does not allow, is enough to reject the drop.
    /// </summary>
    public bool CanBeReleasedOverGrid() {
        bool canPlace = true;
        List<GridPiece> nearestGridPieces = new List<GridPiece>();

        foreach (var tetrimoPiece in tetrimoPieces) {
            tetrimoPiece.SetNearestGridPiece();
            nearestGridPieces.Add(tetrimoPiece.lastNearestGridPiece);
        }

        foreach (var nearestGridPiece in nearestGridPieces) {
            if (nearestGridPiece.IsFilled()) {
                canPlace = false;
                break;
            }

            //if CurrentStep of Tutorial is clickable only permit place the tetrimo when the grid piece is on a free space of that step.
            if (TutorialManager.instance.isTutorialBeingShown) {
                if (!TutorialManager.instance.CanGridPieceBeFilledAtCurrentStep(nearestGridPiece)) {
                    canPlace = false;
                    break;
                }    
            }
        }

        // Two pieces snapping to the same cell would fill only one cell for two pieces, so the
        // drop is refused.
        if (TetrimoPiecesShareSameNearestPiece()) canPlace = false;

        return canPlace;
    }

    /// <summary>
    /// Compares every ordered pair by reference. Pieces are skipped against themselves, so a
    /// single-piece Tetrimo always returns false.
    /// </summary>
    public bool TetrimoPiecesShareSameNearestPiece() {
        foreach (var tetrimoPiece in tetrimoPieces) {
            foreach (var otherTetrimoPiece in tetrimoPieces) {
                bool notTheSame = tetrimoPiece != otherTetrimoPiece;
                if (notTheSame && tetrimoPiece.lastNearestGridPiece == otherTetrimoPiece.lastNearestGridPiece) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts every piece's move at once, then waits until each has reached its cell. MoveTowards
    /// lands exactly on the target, so the equality loops end. Faces are set only after all the
    /// pieces have arrived.
    /// </summary>
    public IEnumerator FillNearestGridPieces() {
        foreach (var tetrimoPiece in tetrimoPieces) {
            StartCoroutine(tetrimoPiece.DOMoveTowardsPosition(tetrimoPiece.lastNearestGridPiece.transform.position));
        }

        foreach (var tetrimoPiece in tetrimoPieces) {
            while (tetrimoPiece.transform.position != tetrimoPiece.lastNearestGridPiece.transform.position) {
                yield return new WaitForEndOfFrame();
            }
        }

        foreach (var tetrimoPiece in tetrimoPieces) {
            tetrimoPiece.lastNearestGridPiece.SetFace(tetrimoPiece);
        }

        yield return null;
    }

    public IEnumerator PlaceOverGrid() {
        yield return StartCoroutine(FillNearestGridPieces());
        // Destruction waits for the fill, so the pieces stay alive while they move and while
        // SetFace reads them. Afterwards, references held by the spawner compare equal to null.
        DestroyImmediate(this.gameObject);
        yield return null;
    }

    public void MoveToSpawnPosition() {
        transform.position = assignedSpawnPoint.transform.position;
    }

    /// <summary>
    /// Tries the piece at every grid cell at full scale, shifting by the offset between the pivot
    /// and the first piece, and stops at the first legal spot. The original position and scale are
    /// restored afterwards, but each piece's lastNearestGridPiece is left at the last cell tried.
    /// </summary>
    public bool CanFitInGrid() {
        var gridPiecesToCheck = Grid.instance.gridPieces.ToArray();
        bool canFit = false;

        var originScale = this.transform.localScale;
        var originPos = this.transform.position;

        foreach (var gridPiece in gridPiecesToCheck) {
            this.transform.localScale = originalScale;
            this.transform.position = gridPiece.transform.position;
            this.transform.position += new Vector3(
                this.transform.position.x - tetrimoPieces[0].transform.position.x,
                this.transform.position.y - tetrimoPieces[0].transform.position.y,
                this.transform.position.z
                );

            if (CanBeReleasedOverGrid()) {
                canFit = true;
                break;
            }
        }

        this.transform.position = originPos;
        this.transform.localScale = originScale;

        return canFit;
    }

    public void ReturnToSpawnPoint(float timeToReachOriginalPos) {
        // The field is non-null while a return runs, so repeated calls do not stack return
        // routines. The routine clears the field itself when it finishes.
        if (OnReturnToSpawnPointRoutine == null) {
            OnReturnToSpawnPointRoutine = DOOnReturnToSpawnPointRoutine(timeToReachOriginalPos);
            StartCoroutine(OnReturnToSpawnPointRoutine);
        }
    }

    /// <summary>
    /// With animated false, t starts at 1, so a single frame snaps the piece to the spawn point and
    /// the target scale.
    /// </summary>
    public IEnumerator DOOnReturnToSpawnPointRoutine(float timeToReachOriginalPos, bool animated = true) {
        float t = 0f;
        Vector3 startPos = transform.position, startScale = transform.localScale;
        var targetScale = originalScale * TetrimoSpawner.instance.scaleFactorOnSpawnPoint;

        if (!animated) t = 1;

        while ((t <= 1)) {
            // Stops if the object is destroyed or a drag takes over; OnDrag then clears the routine
            // field.
            if (this == null || isBeingDragged) yield break;

            transform.localScale = Vector3.Lerp(startScale, targetScale , t);
            transform.position = Vector3.Lerp(startPos, assignedSpawnPoint.transform.position, t);
            // For example, with a time of 0.2 s and frames of about 0.016 s, t grows by about 0.08
            // per frame, so the return takes about 13 frames. The t >= 1 branch forces the exact
            // end values.
            t += Time.deltaTime / timeToReachOriginalPos;

            if (t >= 1) {
                transform.localScale = targetScale;
                transform.position = assignedSpawnPoint.transform.position;
            }
            yield return new WaitForEndOfFrame();
        }

        OnReturnToSpawnPointRoutine = null;
    }

    public void OnDrag() {
        if (!isBeingDragged) {

            isBeingDragged = true;
            // isBeingDragged is set before the routine starts because the routine's loops run only
            // while it is true.
            OnDragRoutine = DOOnDragRoutine();

            // Stopping the return lets the drag own the transform; clearing the field lets a later
            // refused drop start a new return.
            if (OnReturnToSpawnPointRoutine != null) {
                StopCoroutine(OnReturnToSpawnPointRoutine);
                OnReturnToSpawnPointRoutine = null;
            }
           
            StartCoroutine(OnDragRoutine);
        }
    }

    public void StopDrag() {
        isBeingDragged = false;
    }

    public IEnumerator DOOnDragRoutine() {
        // The piece is drawn one order above its resting value while dragged, and the old value is
        // restored when the drag ends.
        int oldSoringOrder = SortingOrder;
        this.SortingOrder++;
        // The first phase blends from the resting scale and position to the pointer over 0.1 s. It
        // is cut short if the drag ends earlier.
        float timeToReachValues = 0.1f;
        float t = 0f;
        Vector3 startPos = transform.position, startScale = transform.localScale;

        while ((t <= 1 && isBeingDragged)) {
            transform.localScale = Vector3.Lerp(startScale, originalScale, t);
            transform.position = Vector3.Lerp(startPos, GetFollowMousePos(), t);
            t += Time.deltaTime / timeToReachValues;

            if (t >= 1) {
                transform.localScale = originalScale;
            }
            yield return new WaitForEndOfFrame();
        }

        // After the blend, the piece tracks the pointer every frame until StopDrag sets
        // isBeingDragged to false.
        while (isBeingDragged) {
            transform.position = GetFollowMousePos();
            yield return new WaitForEndOfFrame();
        }
        this.SortingOrder = oldSoringOrder;
    }

    public Vector3 GetFollowMousePos() {
        // Lifts the piece so its lowest pieces sit 1.15 units above the pointer. For example,
        // pieces spanning y from -2 to 0 give a centroid of -1 and a gap of 1, so the lift is
        // 2.15.
        float lenghtUntilTouchPart = Mathf.Abs(_centroid.y - _minAndMaxPoints[0].y);
        var followMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        followMousePos.z = transform.position.z;
        followMousePos.y += lenghtUntilTouchPart + 1.15f;
        return followMousePos;
    }

    /// <summary>
    /// Stores each piece's face, local position and sorting order, plus this object's world
    /// position. Scale is not saved.
    /// </summary>
    public TetrimoData Serialize() {
        var data = new TetrimoData();

        data.tetrimoPieces = new TetrimoPieceData[tetrimoPieces.Length];
        for (int i = 0; i < tetrimoPieces.Length; i++) {
            data.tetrimoPieces[i] = tetrimoPieces[i].Serialize();
        }
        data.position = transform.position;
        return data;
    }

    public void Deserialize(TetrimoData data) {
        tetrimoPieces = new TetrimoPiece[data.tetrimoPieces.Length];

        for (int i = 0; i < data.tetrimoPieces.Length; i++) {
            // Each piece is a fresh instance of the "tetrimo_piece" resource. It is parented
            // before Deserialize sets its localPosition, so positions are relative to this object.
            tetrimoPieces[i] = Instantiate(Resources.Load<TetrimoPiece>("tetrimo_piece"));
            tetrimoPieces[i].transform.SetParent(this.transform);
            tetrimoPieces[i].Deserialize(data.tetrimoPieces[i]);
        }
        // Initialize runs while this object is still at its creation position. It recaptures
        // originalScale and originalPos, recenters the pieces and adds the collider, and only then
        // is the saved position applied.
        this.Initialize();
        this.transform.position = data.position;
    }
}

/// <summary>
/// Save-game form of a Tetrimo, produced and consumed by Serialize and Deserialize.
/// </summary>
[System.Serializable]
public class TetrimoData {
    public TetrimoPieceData[] tetrimoPieces;
    public Vector3 position;
}
