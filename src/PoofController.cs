/*
 * Destroys its object when its TileAnimation reports a change to frame 4, so the effect plays
 * once.
 */
using UnityEngine;

public class PoofController : MonoBehaviour {
	TileAnimation ta;

	// Use this for initialization
	void Start () {
		ta = GetComponent<TileAnimation>();
		ta.onFrameChange += OnFrameChange;
	}

	void OnFrameChange(object sender){
		if(ta.currentFrame == 4){
			Destroy(gameObject);	
		}
	}
}
