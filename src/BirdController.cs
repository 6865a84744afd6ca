using UnityEngine;

public class BirdController : MonoBehaviour {

	public bool isDead;
	public bool isQueen;
	public Vector3 originalPos;

	void Awake () {
		// FormationController.RestorePositions puts the bird back here.
		originalPos = transform.localPosition;
	}
}
