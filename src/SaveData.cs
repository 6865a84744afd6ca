/*
 * Defines the persisted game state: Item records, plus a SaveData holding the inventory, worn
 * items and a high score. SaveData is serialized by hand through ISerializable. GetObjectData
 * writes the lists as arrays and the deserialization constructor rebuilds them, so the key names
 * in the two must match. The coin total is not a field of its own but an internal-type Item found
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class Item {

	public static int TYPE_CATEGORY = 0;
	public static int TYPE_PRODUCT = 1;
	public static int TYPE_WEARABLE = 2;
	public static int TYPE_INTERNAL = 3;
	
	public int quantity;
	public int type;
	public int offsetX = 0;
	public int offsetY = 0;
	
	public string name;
	public string inGameImagePath; // this is actually the category if TYPE_CATEGORY... 

	/// <summary>
	/// Items match on inGameImagePath alone, so list lookups such as Contains treat two items with
	/// the same path as one, whatever their name or quantity.
	/// </summary>
	public override bool Equals(System.Object other)
	{
	    Item otherItem = other as Item;
		if (otherItem == null) return false;

		return (otherItem.inGameImagePath == this.inGameImagePath);

	}
}

[Serializable]
public class SaveData : ISerializable
{
	public int hiScore; //keeps track of high score for saved device.
	public List<Item> items;
	public List<Item> wearingItems;

	public SaveData()
	{
		items = new List<Item>();
		wearingItems = new List<Item>();
	}

	//Deserialization constructor.
	public SaveData(SerializationInfo info, StreamingContext ctxt)
	{	

		Item[] itemsReceived = (Item[])info.GetValue("items", typeof(Item[]));
		// A null array falls back to an empty list, so later Find and Add calls have a list to
		// work on.
		if( itemsReceived == null )
		{
			items = new List<Item>();
		}
		else
		{
			items = new List<Item>(itemsReceived);
		}
		
	    Item[] wearingItemsReceived = (Item[])info.GetValue("wearingItems", typeof(Item[]));
		if( wearingItemsReceived == null )
		{
			wearingItems = new List<Item>();
		}
		else
		{
			wearingItems = new List<Item>(wearingItemsReceived);
		}

		hiScore = (int)info.GetValue ("hiScore", typeof(int));	
	}
	
	private static string CoinName = "Carrot Coin";
	
	/// <summary>
	/// Reads 0 when no coin item exists. The first set creates and appends the item, and later sets
	/// update that same item.
	/// </summary>
	public int totalCoins {
		get {
			Item item = items.Find(i => {return i.name == CoinName; });
			if(item != null)
				return item.quantity;
			return 0;
		}set {
			Item item = items.Find(i => {return i.name == CoinName; });
			if(item == null)
			{
				item = new Item();
				item.name = CoinName;
				item.type = Item.TYPE_INTERNAL;
				items.Add(item);
			}
			item.quantity = value;
		}
	}

	// This Function is called when the object is 
	// serialized into binary data
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue ("items", items.ToArray());	
		info.AddValue ("wearingItems", wearingItems.ToArray());	
		info.AddValue ("hiScore", hiScore);
	}
}
