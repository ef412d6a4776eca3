/*
 * Wraps a face's SpriteRenderer, fetched on first access, exposing its sorting order and color. It
 * also holds the background color the owning piece applies when this face is shown.
 */
using UnityEngine;

public class TetrimoPieceFace : MonoBehaviour {
    private SpriteRenderer _spriteRenderer;
    public Color backgroundPieceColorWhenActive;

    public SpriteRenderer spriteRenderer {
        get {
            if (_spriteRenderer == null) _spriteRenderer = GetComponent<SpriteRenderer>();
            return _spriteRenderer;
        }
    }

    public int SortingOrder {
        get { return spriteRenderer.sortingOrder; }
        set { spriteRenderer.sortingOrder = value; }
    }

    public Color Color {
        get { return spriteRenderer.color; }
        set { spriteRenderer.color = value; }
    }

    private void SetActive(bool value) {
        gameObject.SetActive(value);
    }
}
