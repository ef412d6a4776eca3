/*
 * Loops a hand sprite in local space from start to end, with a 0.5 s pause between passes.
 * MoveFromTo shows it and stops any earlier loop, and Hide deactivates the object, which also
 * stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHand : MonoBehaviour {

	public int velocity;

	public void MoveFromTo(Vector3 startPos, Vector3 endPos) {
		Show();
		StopAllCoroutines();
		StartCoroutine(DOMoveFromTo(startPos, endPos));
	}

	public IEnumerator DOMoveFromTo(Vector3 startPos, Vector3 endPos) {
		while (true) {
			transform.localPosition = startPos;
			yield return StartCoroutine(BramerexTweener.LerpVector(velocity, startPos, endPos, (newVector) => {
				transform.localPosition = newVector;
			}));

			yield return new WaitForSeconds(0.5f);
		}
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}

[System.Serializable]
public class TutorialHandMovement {
	public Vector2 start;
	public Vector2 end;
}
