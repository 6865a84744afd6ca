using UnityEngine;

public class RotationAnimation : MonoBehaviour {
	
	public float speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins about Z at speed degrees per second, independent of frame rate.
		transform.eulerAngles += new Vector3(0, 0, speed * Time.deltaTime);
	}
}
