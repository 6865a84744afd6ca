using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Details of one store product, with a buy button.
/// </summary>
public class ProductView : MonoBehaviour {
	public Sprite productSprite;
	public string url;
	public JSONNode product;
	public Text nameText, priceText;
	public Image image;
	public Button buyButton;

	public void Refresh () {
		nameText.text = product["name"].Value;
		priceText.text = product["price"].AsInt + string.Empty;
		image.sprite = productSprite;
		buyButton.onClick.AddListener(Buy);
	}

	/// <summary>
	/// Takes the price from the purse and adds the item, unless it is owned or too dear.
	/// </summary>
	public void Buy () {
		SaveData data = Manager.Instance.data;
		string n = product["name"].Value;
		int type = TypeToInt(product["type"].Value);
		int price = product["price"].AsInt;
		if (data.totalCoins < price || data.items.Exists(i => i.name == n && i.type == type)) return;
		Item item = new Item();
		item.name = n;
		item.type = type;
		item.quantity = 1;
		JSONNode off = product["pixelOffset"];
		if (off != null) {
			item.offsetX = off[0].AsInt;
			item.offsetY = off[1].AsInt;
		}
		// Added and saved only once the image is copied, so the save holds its path.
		StartCoroutine(DownloadItem(url, item, product["image"].Value, () => {
			data.totalCoins -= price;
			data.items.Add(item);
			SaveLoad.Save();
		}));
	}

	public static int TypeToInt (string type) {
		if (type == "Category") return Item.TYPE_CATEGORY;
		if (type == "Clothes") return Item.TYPE_WEARABLE;
		return Item.TYPE_PRODUCT;
	}

	/// <summary>
	/// Copies the image from the store folder to the persistent folder; done runs once a copy is there.
	/// </summary>
	public static IEnumerator DownloadItem (string storePath, Item item, string image, Action done) {
		string src = Path.Combine(storePath, image);
		string dest = Path.Combine(Application.persistentDataPath, Path.GetFileName(image));
		if (File.Exists(src) && src != dest) File.Copy(src, dest, true);
		if (File.Exists(dest)) {
			item.inGameImagePath = dest;
			done();
		}
		yield return null;
	}
}
