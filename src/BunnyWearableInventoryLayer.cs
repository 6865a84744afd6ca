/*
 * Draws the worn items as stacked sprite layers under a child container of this object, loading
 * each item's image from disk. Start creates the container, records Manager.Instance.itemVersion
 * and builds the layers. Update rebuilds them whenever that version no longer matches the recorded
 * one. Each rebuild destroys the old layers and their textures, then adds one SpriteRenderer per
 * worn item, which a coroutine fills once its image file loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunnyWearableInventoryLayer : MonoBehaviour {

	GameObject inventoryLayers;

	int oldItemVersion = -1;

	// Use this for initialization
	void Start () {
		inventoryLayers = new GameObject ();
		inventoryLayers.transform.parent = transform;
		inventoryLayers.transform.name = "inventoryLayers";
		inventoryLayers.transform.localScale = Vector3.one;

		Vector3 pos = Vector3.zero;
		// The container is offset 0.1 units in negative z from this object.
		pos.z = -0.1f;
		inventoryLayers.transform.localPosition = pos;

		oldItemVersion = Manager.Instance.itemVersion;

		UpdateLayer ();
	}

	void UpdateLayer () {
		foreach(Transform t in inventoryLayers.transform) {
			Sprite worn = t.GetComponent<SpriteRenderer> ().sprite;
			if (worn != null) {
				// Destroying the GameObject alone does not free a texture asset, so the loaded
				// texture is destroyed explicitly.
				Destroy (worn.texture);
			}
			Destroy (t.gameObject);
		}

		int i = 0;
		foreach (Item item in Manager.Instance.data.wearingItems) {
			GameObject layer = new GameObject ();
			layer.transform.parent = inventoryLayers.transform;
			layer.transform.name = "Item";

			// Item offsets are in hundredths of a world unit, so offsetX 50 places the layer 0.5
			// units right of this object.
			layer.transform.position = new Vector3 (transform.position.x + item.offsetX / 100f, transform.position.y + item.offsetY / 100f, 0);
			Vector3 localPos = layer.transform.localPosition;
			// Each later item sits 0.1 further along local z, so the third worn item (i = 2) gets
			// z 0.2.
			localPos.z = 0.1f*i;
			layer.transform.localPosition = localPos;

			layer.transform.localScale = new Vector3 (2f,2f,1f);
			SpriteRenderer spriteRenderer = layer.AddComponent<SpriteRenderer>();

			// The layer has no sprite until its image finishes loading.
			StartCoroutine(ShowImage(item, spriteRenderer));

			i++;
		}

	}

	private IEnumerator ShowImage ( Item item, SpriteRenderer spriteRenderer ) {
		string url = "file://" + item.inGameImagePath;
		Debug.Log ("ShowImage: " + url);

		WWW www = new WWW(url);
		yield return www;

		// The layer is gone when the layers were rebuilt while this image loaded.
		if (spriteRenderer == null) {
			yield break;
		}

		var tex = www.texture;

		tex.filterMode = FilterMode.Point;
		spriteRenderer.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0,0));
	}


	// Update is called once per frame
	void Update () {
		// Any difference triggers a rebuild, so the version only has to change, not grow.
		if (oldItemVersion != Manager.Instance.itemVersion) {
			oldItemVersion = Manager.Instance.itemVersion;

			UpdateLayer ();
		}
	}
}
