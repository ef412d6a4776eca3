/*
 * One cell of a Tetrimo. FaceValue picks which face child is visible and may recolor its
 * background, SortingOrder layers the background sprite just under that face, and
 * SetNearestGridPiece records the closest grid cell for placement checks. It also animates itself
 * to a point and saves its face, local position and sorting order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TetrimoPiece : MonoBehaviour {

    /// <summary>
    /// Filled lazily from the children by boxCollider if it was not assigned.
    /// </summary>
    public BoxCollider2D _coll;
    public GridPiece lastNearestGridPiece;
    public SpriteRenderer pieceSprite;
    public TetrimoPieceFace[] faces;

    private int _faceValue = 0;
    /// <summary>
    /// Setting the value switches the visible face. GetActiveFace and SortingOrder index faces with
    /// it, so it must be a valid index into faces.
    /// </summary>
    public int FaceValue {
        get { return _faceValue; }
        set {
            _faceValue = value;
            SetActiveFace(_faceValue);
        }
    }

    public int SortingOrder {
        get { return GetActiveFace().SortingOrder; }
        set {
            // The background is kept one order below the face so the face draws on top. The getter
            // reads only the face.
            pieceSprite.sortingOrder = value - 1;
            GetActiveFace().SortingOrder = value;
        }
    }

    private BoxCollider2D boxCollider {
        get {
            if (_coll == null)
                _coll = GetComponentInChildren<BoxCollider2D>();
            return _coll;
        }
        set { _coll = value; }
    }

    public float GetWidth() {
        return boxCollider.bounds.size.x;
    }

    public float GetHeight() {
        return boxCollider.bounds.size.y;
    }

    void Start() {
    }

    private void Awake() {
    }

	public void Initialize(int faceValue) {
        // FaceValue is set first so that GetActiveFace returns the new face, whose background
        // color SetActiveFace may just have set for indices 3 to 9.
        FaceValue = faceValue;
        SetPieceColor(GetActiveFace().backgroundPieceColorWhenActive);
    }

    //Disables all faces and turns active the face at the given index
    public void SetActiveFace(int index) {

        // Every face is hidden first, so only the requested face remains visible.
        foreach (var item in faces) {
            item.gameObject.SetActive(false);
        }

        if (faces[index] != null) {
            faces[index].gameObject.SetActive(true);

            // For indices of 7 and above, a new Sprite is built from the Resources texture named
            // after the index, reusing the current sprite's texture rect with a centered pivot.
            if (index >= 7 && index < faces.Length) {
                SpriteRenderer sr = faces[index].gameObject.GetComponent<SpriteRenderer>();
                Texture2D tx = (Texture2D)Resources.Load("tetrimo_piece_face_" + index);
                Sprite s = Sprite.Create(tx, sr.sprite.textureRect, new Vector2(0.5f, 0.5f));
                sr.sprite = s;
            }

            // Indices 3 to 9 overwrite the face's background color. Other indices keep the color
            // already set on the face.
            switch (index) {
                case 3:
                    faces[index].backgroundPieceColorWhenActive = new Color(251f / 255f, 95f / 255f, 11f / 255f, 1);
                    break;
                case 4:
                    faces[index].backgroundPieceColorWhenActive = new Color(152f / 255f, 220f / 255f, 85f / 255f, 1);
                    break;
                case 5:
                    faces[index].backgroundPieceColorWhenActive = new Color(126f / 255f, 142f / 255f, 213f / 255f, 1);
                    break;
                case 6:
                    faces[index].backgroundPieceColorWhenActive = new Color(254f / 255f, 197f / 255f, 62f / 255f, 1);
                    break;
                case 7:
                    faces[index].backgroundPieceColorWhenActive = new Color(254f / 255f, 133f / 255f, 62f / 255f, 1);
                    break;
                case 8:
                    faces[index].backgroundPieceColorWhenActive = new Color(213f / 255f, 126f / 255f, 211f / 255f, 1);
                    break;
                case 9:
                    faces[index].backgroundPieceColorWhenActive = new Color(126f / 255f, 184f / 255f, 213f / 255f, 1);
                    break;
            }
        }
    }

    public TetrimoPieceFace GetActiveFace() {
        return faces[FaceValue];
    }

    public Vector2 GetColliderSize() {
        return boxCollider.bounds.size;
    }

    /// <summary>
    /// A linear scan by distance in which ties keep the earlier entry. It needs a non-empty grid
    /// list, and if the first entry is null, lastNearestGridPiece is left unchanged.
    /// </summary>
    public void SetNearestGridPiece() {
        GridPiece[] gridPieces = Grid.instance.gridPieces.ToArray();
        GridPiece nearestGridPiece = gridPieces[0];

        if (nearestGridPiece != null) {

            float closestDistance = Vector3.Distance(gridPieces[0].transform.position, transform.position);

            foreach (var gridPiece in gridPieces) {
                float newDistance = Vector3.Distance(gridPiece.transform.position, transform.position);

                if (newDistance < closestDistance) {
                    nearestGridPiece = gridPiece;
                    closestDistance = newDistance;
                }
            }

           lastNearestGridPiece = nearestGridPiece;
        }
    }


    public IEnumerator DOMoveTowardsPosition(Vector3 targetPos) {
        while (transform.position != targetPos) {
            // Moves at 5 units per second. MoveTowards stops exactly on the target, which ends the
            // loop; for example, a 1-unit gap takes about 0.2 s.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, 5f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Arrived");
    }

    public void SetPieceColor(Color color) {
        pieceSprite.color = color;
    }

    public void SetFaceColor(Color color) {
        TetrimoPieceFace face = GetActiveFace();
        face.Color = color;
    }

    /// <summary>
    /// localPosition is relative to the parent Tetrimo.
    /// </summary>
    public TetrimoPieceData Serialize() {
        return new TetrimoPieceData() {
            faceValue = this.FaceValue,
            localPosition = transform.localPosition,
            sortingOrder = this.SortingOrder
        };
    }

    public void Deserialize(TetrimoPieceData data) {
        // Initialize runs first so the face and color are set, then the position and sorting order
        // are applied on top of them.
        this.Initialize(data.faceValue);
        transform.localPosition = data.localPosition;
        this.SortingOrder = data.sortingOrder;
    }
}

[System.Serializable]
public class TetrimoPieceData {
    public int faceValue;
    public Vector3 localPosition;
    public int sortingOrder;
}
