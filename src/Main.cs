/*
 * Publishes the last awakened instance statically, with the score server address.
 */
using UnityEngine;

public class Main : MonoBehaviour {

	public static Main main;

	public string scoreServer;

	void Awake () {
		main = this;
	}
}
