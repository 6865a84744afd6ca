/*
 * Puts every child bird of this formation back at its stored start position, clears its dead flag,
 * freezes its physics and shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationController : MonoBehaviour {

    public bool scoreContraint = false;
    public int availableAfterScore;
    public int availableBeforeScore;

	public void RestorePositions(){
		//すべてのbirdを生まれたころの位置に戻し、isKinenmaticにtrueをセットして
		//動かないようにする。その後setActiveを使って、再び表示する
		foreach (Transform child in transform){
			GameObject birdGameObject = child.gameObject;
			BirdController birdController = child.GetComponent<BirdController>();
			birdController.isDead = false;
			birdGameObject.GetComponent<Rigidbody2D>().isKinematic = true;
			// Position is set relative to the formation, so birds return to their slots even if
			// the formation itself has moved.
			birdGameObject.transform.localPosition = birdController.originalPos;
			// KillBird hides a stomped bird's renderer; shown again here with the bird.
			birdGameObject.GetComponent<Renderer>().enabled = true;
			birdGameObject.SetActive(true);
		}
	}
}
