using UnityEngine;


public class ScrollScript : MonoBehaviour {

	public float speed;
	public float modulo = 1f;
	public bool animate = true;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(animate) {	
			Vector2 offset = this.GetComponent<Renderer>().material.mainTextureOffset;
			// Moves left by speed per second. C# % keeps the sign, so with modulo 1 an offset of
			// -1.2 becomes -0.2.
			offset.x = (this.GetComponent<Renderer>().material.mainTextureOffset.x - Time.deltaTime * speed) % modulo;
			this.GetComponent<Renderer>().material.mainTextureOffset = offset;
		}
	}
}
