/*
 * Builds the two scenes by hand, in the shape the game's components look for. Menu and Game each
 * make a tagged main camera with a mute button on it and a rabbit, then wire their controllers to
 * child objects and inactive prototypes. The server field, set by Boot, becomes the store and
 * score addresses. Game depends on call order: the Hand exists before the game-over window looks
 * it up by name. Formations and barriers are parked at x = -100 until they are brought in.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes as the Unity editor would have laid them out: the fewest objects the scripts
/// find or have wired, their inspector fields set, the game's own classes on them. Scene 0 is the menu,
/// scene 1 the game.
/// </summary>
public static class Scenes
{
	// The stand-in server's address: a setting of the player.
	public static string server;

	/// <summary>
	/// Position and scale are local to the parent, with z set to 0 and z scale to 1. An object made
	/// inactive stays so until something activates it.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float sx = 1, float sy = 1, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(sx, sy, 1);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static GameObject UI(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		var go = Make(name, parent, x, y, active: active);
		Add<RectTransform>(go);
		return go;
	}

	static Button UIButton(string name, Transform parent) => Add<Button>(UI(name, parent));

	static Text Label(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(UI(name, parent));
		t.text = text;
		return t;
	}

	/// <summary>
	/// An 8x8 sprite over a fresh texture, giving the mute controller two sprites to swap between.
	/// </summary>
	static Sprite Blank() => Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);

	static Camera MainCamera()
	{
		var cam = Add<Camera>(Make("Main Camera"));
		// The MainCamera tag is what lets Camera.main find this camera. BarsManager and
		// BarrierManager use Camera.main to place objects at the view's edges.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	// On the camera, so that it keeps its place on the screen when the camera follows the rabbit.
	static SpriteButton MuteButton(Camera cam)
	{
		var go = Make("Mute", cam.transform, 6.8f, 4.3f, 0.8f, 0.8f);
		Add<SpriteRenderer>(go);
		Add<BoxCollider2D>(go);
		var button = Add<SpriteButton>(go);
		button.buttonDown = Make("button_down", go.transform, active: false);
		var mute = Add<MuteController>(go);
		mute.mutedSprite = Blank();
		mute.unmutedSprite = Blank();
		return button;
	}

	static void Rabbit(GameObject rabbit)
	{
		Add<Renderer>(rabbit);
		Add<BunnyWearableInventoryLayer>(rabbit);
	}

	public static void Menu()
	{
		var cam = MainCamera();
		Add<AudioSource>(Make("Game Music"));
		MuteButton(cam);
		Rabbit(Make("Rabbit", null, 0, -1));

		var canvas = UI("Canvas", null).transform;
		var purse = Add<PurseController>(UI("Purse", canvas, 300, 280));
		purse.totalCoinsText = Add<Text>(purse.gameObject);
		purse.shopIcon = UI("Shop Icon", canvas, 250, 280);

		var store = Add<StoreController>(UI("StorePanel", canvas, 0, -800, false));
		store.storeServer = server + "/store";
		store.contentView = UI("Content", store.transform);
		store.carrotLoader = UI("Loader", store.transform);
		// Category, Product and Product View are handed to the store as inactive prototypes and
		// never show themselves.
		var category = UI("Category", store.transform, active: false);
		Add<Image>(category);
		Add<Button>(category);
		store.buttonProto = category;
		var place = Add<ProductPlace>(UI("Product", store.transform, active: false));
		Add<Button>(place.gameObject);
		place.productImage = Add<Image>(UI("Image", place.transform));
		place.price = Label("Price", place.transform);
		store.productPlaceProto = place.gameObject;
		var view = Add<ProductView>(UI("Product View", store.transform, active: false));
		view.nameText = Label("Name", view.transform);
		view.priceText = Label("Price", view.transform);
		view.image = Add<Image>(UI("Image", view.transform));
		view.buyButton = UIButton("Buy", view.transform);
		store.productViewProto = view;

		var inventory = Add<InventoryController>(UI("InventoryPanel", canvas, 0, -370, false));
		inventory.emptyText = Label("Empty", inventory.transform, "Nothing to wear yet");
		inventory.items = UI("Items", inventory.transform);
		var item = UI("Item", inventory.transform, active: false);
		var select = Add<InventoryItemButton>(item);
		// The item prototype's click calls SelectItem on the InventoryItemButton beside it.
		Add<Button>(item).onClick.AddPersistentListener(select.SelectItem);
		Add<Image>(UI("Image", item.transform));
		inventory.itemPrototype = item;
		inventory.maxCol = 4;

		// Play fades to black over half a second, loads index 1 (which Boot registers as the game
		// scene), then fades back over half a second. A second press during the fade is ignored by
		// AutoFade.
		UIButton("Play", canvas).onClick.AddListener(() => AutoFade.LoadLevel(1, 0.5f, 0.5f, Color.black));
		UIButton("Store", canvas).onClick.AddPersistentListener(store.ShowDialog);
		UIButton("Back", store.transform).onClick.AddPersistentListener(store.Back);
		UIButton("Inventory", canvas).onClick.AddPersistentListener(inventory.Show);
		UIButton("Close", inventory.transform).onClick.AddPersistentListener(inventory.Close);
	}

	static AudioSource Sound(GameObject go)
	{
		var sound = Add<AudioSource>(go);
		// Each source gets its own new clip, so the scripts have something to play.
		sound.clip = new AudioClip();
		return sound;
	}

	/// <summary>
	/// A counter is a TextMesh with an OutlineUpdater and an "Outline" child TextMesh, which
	/// UpdateOutline fills with the counter's text. x is the counter's offset from the score
	/// object's centre.
	/// </summary>
	static TextMesh Counter(string name, Transform parent, float x)
	{
		var go = Make(name, parent, x, 0);
		var text = Add<TextMesh>(go);
		Add<OutlineUpdater>(go);
		Add<TextMesh>(Make("Outline", go.transform));
		return text;
	}

	static GameObject Box(string name, Transform parent, float x, float y, float sx, float sy, string tag = "Untagged", bool active = true)
	{
		var go = Make(name, parent, x, y, sx, sy, active);
		go.tag = tag;
		Add<Renderer>(go);
		Add<BoxCollider2D>(go);
		return go;
	}

	/// <summary>
	/// birds holds x, y pairs in the formation's space and needs an even length, and the first pair
	/// becomes the queen. A constrained formation is only brought in while coins plus kills lie
	/// between 3 and 1000, so "Late Formation" waits until the score reaches 3.
	/// </summary>
	static void Formation(Transform barriers, string name, bool constrained, params float[] birds)
	{
		// Parked at x = -100, where BarrierManager's IsGone test puts -100 + 2 left of the view.
		// That makes each formation count as gone and ready to bring in from the start.
		var formation = Add<FormationController>(Make(name, barriers, -100, 0));
		formation.scoreContraint = constrained;
		formation.availableAfterScore = 3;
		formation.availableBeforeScore = 1000;
		for (int i = 0; i < birds.Length; i += 2)
		{
			var bird = Box("Bird", formation.transform, birds[i], birds[i + 1], 0.6f, 0.4f, "Bird");
			Add<Rigidbody2D>(bird).isKinematic = true;
			// The first bird of a formation is its queen.
			Add<BirdController>(bird).isQueen = i == 0;
		}
	}

	public static void Game()
	{
		var main = MainCamera();
		var cloudCam = Add<Camera>(Make("Cloud Camera", null, 0, -50));
		var forestCam = Add<Camera>(Make("Forest Camera", null, 0, -90));
		// The address is the server plus "/scores", read through Main.main by LeaderboardGUI when
		// it asks for today's scores.
		Add<Main>(Make("Main")).scoreServer = server + "/scores";

		var rabbit = Make("Rabbit", null, -3, -3);
		Rabbit(rabbit);
		Add<PowerUpController>(rabbit);
		var bunny = Add<BunnyController>(rabbit);
		Add<Rigidbody2D>(rabbit);
		bunny.bunnyInner = Make("Inner", rabbit.transform);
		Add<Renderer>(bunny.bunnyInner);
		var frames = Add<TileAnimation>(bunny.bunnyInner);
		frames.columns = 4;
		frames.animate = false;
		bunny.lifeImage = new Texture2D(64, 16);
		bunny.deadImage = new Texture2D(16, 16);
		bunny.bunnyInner.GetComponent<Renderer>().material.mainTexture = bunny.lifeImage;
		// Two colliders split the rabbit: a thin Paws strip under its feet and a Body box above.
		// Each one is told which object is the rabbit.
		var paws = Make("Paws", rabbit.transform, 0, -0.45f, 0.6f, 0.1f);
		Add<BoxCollider2D>(paws);
		Add<PawsManager>(paws).bunny = rabbit;
		var body = Make("Body", rabbit.transform, 0, 0.1f, 0.8f, 0.7f);
		Add<BoxCollider2D>(body);
		Add<GameOverZoneController>(body).bunny = rabbit;
		bunny.hitSound = Sound(rabbit);
		bunny.killBirdSound = Sound(rabbit);
		bunny.queenHitSound = Sound(rabbit);
		bunny.jumpSound = Sound(rabbit);
		bunny.explodeSound = Sound(rabbit);
		bunny.cloudCam = cloudCam;
		bunny.forestCam = forestCam;
		bunny.muteButton = MuteButton(main);

		Add<ScrollScript>(Box("Grass", null, 0, -4.5f, 40, 2)).speed = 0.3f;

		var bars = Add<BarsManager>(Make("Bars"));
		// The prototype stays inactive; BarsManager instantiates it and activates each copy. Its
		// collider is 2.5 wide, so a bar at x counts as off screen once x + 1.25 leaves the view
		// on the left.
		var bar = Make("Bar", bars.transform, 0, 0, 1, 1, false);
		bar.tag = "Bar";
		bar.layer = 9;
		Add<Renderer>(bar);
		Add<BoxCollider2D>(bar).size = new Vector2(2.5f, 0.4f);
		// Three coins ride above each bar, 0.8 apart. BarsManager resets them whenever it moves
		// the bar back to the right.
		foreach (float x in new[] { -0.8f, 0f, 0.8f })
		{
			var coin = Make("Coin", bar.transform, x, 0.6f, 0.4f, 0.4f);
			Add<Renderer>(coin);
			var cc = Add<CoinController>(coin);
			cc.bunny = rabbit;
			cc.coinSound = Sound(coin);
			Add<RotationAnimation>(coin).speed = 90;
		}
		bars.barPrototype = bar;

		var barriers = Make("Barriers");
		Add<BarrierManager>(barriers);
		Formation(barriers.transform, "Formation", false, 0, 0, 0.8f, 0.3f, 1.6f, 0);
		Formation(barriers.transform, "Late Formation", true, 0, 0, 0.8f, 0.5f);
		Box("Barrier", barriers.transform, -100, 0, 0.5f, 1.5f, "Barrier");
		bunny.barriers = barriers;

		// The Hand has to exist before GameOverWindow runs, because the replay button finds it
		// with GameObject.Find.
		Add<Renderer>(Make("Hand", null, -1, -1));

		var clouds = Add<CloudManager>(Make("Clouds"));
		clouds.cloud1 = new Texture2D(32, 16);
		clouds.cloud2 = new Texture2D(32, 16);
		clouds.cloudPrototype = Make("Cloud", clouds.transform, 0, 0, 3, 1.5f, false);
		Add<Renderer>(clouds.cloudPrototype);
		clouds.amountOfClouds = 4;
		clouds.speed = 0.5f;
		clouds.camera = cloudCam;
		clouds.minDistance = new Vector2(3, 0);

		var score = Add<ScoreManager>(Make("Score", main.transform, 0, 4.3f));
		score.coinCounter = Counter("Coins", score.transform, -1).gameObject;
		score.killCounter = Counter("Kills", score.transform, 1).gameObject;
		bunny.scoreToHide = score.gameObject;

		bunny.poof = Make("Poof", null, 0, 0, 1, 1, false);
		Add<Renderer>(bunny.poof);
		var poofFrames = Add<TileAnimation>(bunny.poof);
		poofFrames.columns = 5;
		poofFrames.framesPerSecond = 20;
		Add<PoofController>(bunny.poof);

		bunny.separatedCoin = Make("Dropped Coin", null, 0, 0, 0.4f, 0.4f, false);
		Add<Renderer>(bunny.separatedCoin);
		var dropped = Add<SeparatedCoinController>(bunny.separatedCoin);
		dropped.bunny = rabbit;
		dropped.coinSound = Sound(bunny.separatedCoin);
		dropped.deadSpeed = 3;
		Add<DeleteOffScreen>(bunny.separatedCoin);

		GameOverWindow(bunny, main);
	}

	static void GameOverWindow(BunnyController bunny, Camera main)
	{
		// The window starts inactive and at zero scale, on the main camera so it stays in view.
		var window = Make("GameOver", main.transform, 0, 0, 0, 0, false);
		var over = Add<GameOverController>(window);
		bunny.gameOverWindow = window;
		over.gameOverCamera = main;
		over.totalLabel = Make("Total", window.transform, 0, 1);
		Add<TextMesh>(over.totalLabel).text = "0";
		over.bestLabel = Make("Best", window.transform, 0, 0);
		Add<TextMesh>(over.bestLabel);
		// The rank board also starts at zero scale. LeaderboardRankingAlert tweens it to full size
		// when the round makes the board, and back to zero on HideRank.
		over.rankBoard = Make("Rank", window.transform, 3, 2, 0, 0);
		Add<TextMesh>(over.rankBoard);
		Add<LeaderboardRankingAlert>(over.rankBoard);

		var replay = Make("Replay", window.transform, 0, -2, 2, 1);
		Add<tk2dSlicedSprite>(replay);
		// A 3D BoxCollider, the one the player's send command checks before delivering a message.
		Add<BoxCollider>(replay);
		var ir = Add<InstantReplay>(replay);
		ir.gameOver = window;
		ir.hand = GameObject.Find("Hand");
		ir.bunny = bunny;
		ir.disabledColor = new Color(0.5f, 0.5f, 0.5f);
		ir.disabledIconColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		ir.icon = Add<tk2dSprite>(Make("Icon", replay.transform));
		ir.videoSpotlightFocus = Make("Spotlight", window.transform, 0, -2, 3, 2, false);
		Add<SpotlightFocus>(ir.videoSpotlightFocus);
		over.instantReplay = ir;

		var dialog = Add<InputDialog>(Make("Dialog", window.transform, 0, -8, active: false));
		dialog.textFieldPositioner = Make("Field", dialog.transform, 0, 0, 6, 0.8f);
		Add<Renderer>(dialog.textFieldPositioner);
		dialog.labelPositioner = Make("Label", dialog.transform, 0, 1.5f, 8, 1);
		Add<Renderer>(dialog.labelPositioner);
		dialog.textFieldStyle = new GUIStyle { fontSize = 16 };
		dialog.labelStyle = new GUIStyle { fontSize = 16 };
		dialog.fontPercentage = 0.1f;
		over.inputDialog = dialog;

		over.leaderboardGUI = Add<LeaderboardGUI>(Make("Leaderboard", window.transform, active: false));
	}
}
