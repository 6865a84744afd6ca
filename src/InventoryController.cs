/*
 * Slides the inventory panel in and out with HOTween and fills it with one button per wearable
 * item. Show activates the panel and tweens it to y 0. Refresh then rebuilds the buttons once that
 * tween ends. Close tweens the panel to y -370 and deactivates it afterward. Each button holds its
 * item and gets its image from a coroutine that loads the item's file.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using Holoville.HOTween;


public class InventoryController : MonoBehaviour {

	public Text emptyText;

	public GameObject itemPrototype;

	public GameObject items;

	public int maxCol;

	public bool isOpen = false;

	public void Close () {
		var pos = transform.localPosition;
		pos.y = -370;
		HOTween.To(transform, 1f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInOutQuint).OnComplete(
			() => {
				// isOpen stays true until the closing tween finishes.
				isOpen = false;
				gameObject.SetActive (false);
			}
		));
	}

	public void Show () {
		isOpen = true;
		gameObject.SetActive (true);
		var pos = transform.localPosition;
		pos.y = 0;
		HOTween.To(transform, 1f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInOutQuint).OnComplete(
			ShowComplete
		));
	}

	void ShowComplete() {
		Refresh ();
	}

	void Refresh () {
		foreach(Transform t in items.transform) {
			Destroy (t.gameObject);
		}

		for (var wearing = 0; wearing < 1; wearing++) {
			foreach (Item item in Manager.Instance.data.items) {
				if (item.type == Item.TYPE_WEARABLE) {
					var obj = Instantiate<GameObject> (itemPrototype);
					var itemButton = obj.GetComponent<InventoryItemButton> ();
					itemButton.item = item;

					obj.transform.SetParent (items.transform);
					obj.transform.localScale = Vector3.one;
					obj.SetActive (true);

					Image image = obj.transform.Find ("Image").GetComponent<Image> ();

					StartCoroutine (ShowImage (item, image));
				}
			}
		}


		// The empty notice shows when data.items has one entry or none, counting items of every
		// type.
		emptyText.gameObject.SetActive(Manager.Instance.data.items.Count <= 1);
	}

	private IEnumerator ShowImage ( Item item, Image im ) {
		string url = "file://" + item.inGameImagePath;
		
		WWW www = new WWW(url);
		yield return www;

		var tex = www.texture;
		
		tex.filterMode = FilterMode.Point;
		// Pivot (0,0) anchors the sprite at its bottom-left corner.
		im.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0,0));
	}
}
