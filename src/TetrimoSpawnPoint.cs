/*
 * A slot holding at most one Tetrimo. Awake caches the renderer and its starting sorting order.
 * Serialize records the assigned Tetrimo or marks the slot empty, and Deserialize builds a new
 * Tetrimo on this point and links the two both ways.
 */
using UnityEngine;

public class TetrimoSpawnPoint : MonoBehaviour {
	public Tetrimo assignedTetrimo;
	public SpriteRenderer sr;

    public int originalSortingOrder;

    public int SortingOrder { 
        get { return sr.sortingOrder; }
        set { sr.sortingOrder = value;  }
    }

	private void Awake() {
		sr = GetComponent<SpriteRenderer>();
        originalSortingOrder = sr.sortingOrder;
	}

    public TetrimoSpawnPointData Serialize() {
        TetrimoSpawnPointData data = new TetrimoSpawnPointData();
        if (assignedTetrimo != null) {
            data.assiendTetrimo = assignedTetrimo.Serialize();
            data.isFilled = true;
        } else {
            data.isFilled = false; 
        }
        return data;
    }

    public void Deserialize(TetrimoSpawnPointData data) {
        // No isFilled check is made here; TetrimoSpawner.Deserialize calls this only for filled
        // slots.
        assignedTetrimo = new GameObject().AddComponent<Tetrimo>();
        assignedTetrimo.Deserialize(data.assiendTetrimo);
        assignedTetrimo.transform.position = this.transform.position;
        assignedTetrimo.assignedSpawnPoint = this;
    }
}

[System.Serializable]
public class TetrimoSpawnPointData {
    public TetrimoData assiendTetrimo;
    public bool isFilled;
}
