using UnityEngine;

public class InventoryItemButton : MonoBehaviour {

	public Item item;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SelectItem () {
		Manager.Instance.itemVersion++;
		// Keeps the version within 0–4, so 4 steps to 0, which still counts as a change.
		Manager.Instance.itemVersion = Manager.Instance.itemVersion % 5;

		// Each tap toggles the item between worn and not worn.
		if (Manager.Instance.data.wearingItems.Contains (item)) {
			Manager.Instance.data.wearingItems.Remove (item);
		} else {
			Manager.Instance.data.wearingItems.Add (item);
		}
	}
}
