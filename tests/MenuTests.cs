using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	static string Text(string name, int index = 0) => Named(name)[index].GetComponent<Text>().text;

	static void OpenStore()
	{
		Do("press Store");
		Do("wait 1.2");
	}

	[Fact]
	public void TheStoreFetchesANewerVersionAndBrowsesAndBuys()
	{
		// A copy of the shipped store with Top Hat renamed Tall Hat, served as version 2, so a
		// bought Tall Hat can only come from the download.
		string newer = Path.Combine(data, "newer");
		Directory.CreateDirectory(newer);
		foreach (var f in Directory.GetFiles(Shipped)) File.Copy(f, Path.Combine(newer, Path.GetFileName(f)));
		File.WriteAllText(Path.Combine(newer, "store.json"), File.ReadAllText(Path.Combine(newer, "store.json")).Replace("Top Hat", "Tall Hat"));
		Serve(2, newer);
		M.data.totalCoins = 15;
		OpenStore();
		Assert.Equal(2, PlayerPrefs.GetInt("BSLastVersion"));
		Assert.Equal(2, Named("Category(Clone)").Length);

		Do("press Category(Clone) 0");
		Assert.Equal(new[] { "3", "10", "20" }, Named("Product(Clone)").Select(p => p.transform.Find("Price").GetComponent<Text>().text));
		Do("press Product(Clone) 1");
		Assert.Equal("Tall Hat", Text("Name"));
		Do("press Buy");
		// 15 coins less the 10 of product 1 leave 5.
		Assert.Equal(5, M.data.totalCoins);
		var hat = M.data.items.Single(i => i.name == "Tall Hat");
		Assert.Equal(Item.TYPE_WEARABLE, hat.type);
		Assert.Equal(40, hat.offsetY);
		Assert.True(File.Exists(hat.inGameImagePath));

		Do("press Back");
		Assert.Equal(3, Named("Product(Clone)").Length);
		Do("press Product(Clone) 2");
		// Product 2 costs 20, more than the 5 left, so the purchase is refused and the coins and
		// the item count stay as they were.
		Do("press Buy");
		Assert.Equal(5, M.data.totalCoins);
		Assert.Equal(2, M.data.items.Count);
		Do("press Back");
		Do("press Back");
		Assert.Equal(2, Named("Category(Clone)").Length);
		Do("press Back");
		Do("wait 1.2");
		Assert.Null(Find("StorePanel"));

		// A newer version whose zip fails to download leaves the stored one in use.
		Serve(3, Path.Combine(data, "missing"));
		OpenStore();
		Assert.Equal(2, PlayerPrefs.GetInt("BSLastVersion"));
		Assert.Equal(2, Named("Category(Clone)").Length);
	}

	[Fact]
	public void TheShippedStoreShowsWhenTheServerHasNoNewerOneOrThereIsNoInternet()
	{
		OpenStore();
		Assert.Equal(2, Named("Category(Clone)").Length);
		// The server's version 0 is not newer, so nothing is downloaded into store_data.
		Assert.False(Directory.Exists(Path.Combine(data, "store_data")));
		Application.internetReachability = NetworkReachability.NotReachable;
		// Serve boots the game again; with no internet version 2 is never fetched and the stored
		// version stays 0.
		Serve(2, Shipped);
		OpenStore();
		Assert.Equal(2, Named("Category(Clone)").Length);
		Assert.Equal(0, PlayerPrefs.GetInt("BSLastVersion"));
	}

	[Fact]
	public void TheInventoryListsWearablesAndATapTogglesWearingOneOnTheRabbit()
	{
		Do("press Inventory");
		Do("wait 1.2");
		Assert.NotNull(Find("Empty"));
		Do("press Close");
		Do("wait 1.2");

		M.data.totalCoins = 3;
		var hat = new Item { name = "Party Hat", type = Item.TYPE_WEARABLE, quantity = 1, offsetY = 40, inGameImagePath = Path.Combine(Shipped, "hat_party.png") };
		M.data.items.Add(hat);
		Do("press Inventory");
		Do("wait 1.2");
		Assert.Null(Find("Empty"));
		Assert.Single(Named("Item(Clone)"));
		Do("press Item(Clone)");
		Do("wait 0.1");
		Assert.Same(hat, M.data.wearingItems.Single());
		var layer = Find("Rabbit").transform.Find("inventoryLayers").GetChild(0);
		Assert.Equal(8, layer.GetComponent<SpriteRenderer>().sprite.texture.width);
		Assert.Equal(-0.6f, layer.position.y, 3);
		// A second press takes the hat off and removes its layer from the rabbit.
		Do("press Item(Clone)");
		Assert.Empty(M.data.wearingItems);
		Assert.Equal(0, Find("Rabbit").transform.Find("inventoryLayers").childCount);
	}

	[Fact]
	public void ThePurseCountsTowardTheLifetimeCoins()
	{
		Assert.Equal("0", Text("Purse"));
		M.data.totalCoins = 20;
		Do("wait 0.1");
		// 0.1 seconds in, the purse is still counting from 0 toward 20.
		Assert.InRange(int.Parse(Text("Purse")), 1, 19);
		Do("wait 1");
		Assert.Equal("20", Text("Purse"));
	}

	[Fact]
	public void SavedItemsWornItemsAndCoinsLoadAtTheNextStartAndAForeignSaveIsRefused()
	{
		var hat = new Item { name = "Crown", type = Item.TYPE_WEARABLE, inGameImagePath = "crown.png" };
		M.data.items.Add(hat);
		M.data.wearingItems.Add(hat);
		M.data.totalCoins = 7;
		SaveLoad.Save();
		Player.Boot(url, data);
		Assert.Equal(7, M.data.totalCoins);
		Assert.Equal("Crown", M.data.wearingItems.Single().name);
		Assert.Equal(2, M.data.items.Count);

		// A save file holding only a list of strings, not the game's own data, is refused at the
		// next boot and leaves no items.
		using (var file = File.Create(SaveLoad.currentFilePath))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "Crown" });
		Player.Boot(url, data);
		Assert.Empty(M.data.items);
		Assert.Empty(M.data.wearingItems);
	}

	[Fact]
	public void TheMuteButtonTogglesSoundLastsAcrossStartsAndItsTapDoesNotJump()
	{
		var music = Find("Game Music").GetComponent<AudioSource>();
		// The screen is 960 by 640, so this taps 45 pixels from the right edge and, as tap counts
		// y from the bottom, 45 from the top.
		Do("tap 915 595");
		Assert.True(M.soundMuted);
		Assert.True(music.mute);
		Assert.Same(Find("Mute").GetComponent<MuteController>().mutedSprite, Find("Mute").GetComponent<SpriteRenderer>().sprite);
		// Muted, a managed play does not start the sound, so plays stays 0.
		music.ManagedPlay();
		Assert.Equal(0, music.plays);

		Player.Boot(url, data);
		Assert.True(M.soundMuted);
		Do("load 1");
		// In the game scene the same tap unmutes without starting the run or making a jump.
		Do("tap 915 595");
		Assert.False(M.soundMuted);
		Assert.False(M.isBegan);
		Assert.Equal(0, Bunny.jumpCount);
		Find("Game Music").GetComponent<AudioSource>().ManagedPlay();
		Assert.Equal(1, Find("Game Music").GetComponent<AudioSource>().plays);
	}
}
