/*
 * Serializable inspector entry pairing a name and color with the InspectorTetrimo layout that
 * TetrimoGenerator2 reads.
 */
using UnityEngine;

[System.Serializable]
public class TetrimoConfiguration {
    public string name;
    public Color color;
    public InspectorTetrimo tetrimoConfiguration;

    private void Start() {
    }

    private void Update() {
    }
}
