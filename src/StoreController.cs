/*
 * Checks a store server for a newer catalogue version, downloads and unzips it into persistent
 * storage, and otherwise falls back to whatever local or preloaded copy exists. Each navigation
 * step re-reads store.json from the current path and, based on the catIndex/prodIndex pair,
 * renders either the category list, one category's products, or a single product's detail view.
 * Before rendering, owned and worn items that match a store product by name and type get new pixel
 * offsets and a fresh image download. The dialog itself slides in and out with HOTween.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using SimpleJSON;
using UnityEngine.UI;
using Holoville.HOTween;

public class StoreController: MonoBehaviour
{
    /// <summary>
    /// True while a show or hide tween is running; isOpen becomes true only when the show tween
    /// completes and false when the hide tween completes.
    /// </summary>
    public bool isShowing = false;
    public bool isOpen = false;
    public GameObject contentView; // View containing the store
    public GameObject buttonProto; // Template for categories
    public GameObject productProto; // Template for products
    public GameObject productPlaceProto; // Placement prototype
    public GameObject carrotLoader; // Loader carrot
    public GameObject backCategory; // Back button

    public ProductView productViewProto; // Prototype of product details view
    private Sprite productSpriteClicked; // The sprite of preview of selected Clothing Place item

    public string storeServer;

    public int spacing = 4;

    /// <summary>
    /// Assigned in Start as store_data under Application.persistentDataPath.
    /// </summary>
    public string localStorePath; // full path where we are currently downloading and updating to
    /// <summary>
    /// A value of -1 means no selection; otherwise catIndex indexes the store array and prodIndex
    /// indexes that category's products array.
    /// </summary>
    public int catIndex = -1;
    public int prodIndex = -1;
    /// <summary>
    /// The path last rendered, so Back re-renders from the same source, whether downloaded or
    /// preloaded.
    /// </summary>
    private string lastPath = String.Empty;

    // Use this for initialization
    IEnumerator Start () {
        carrotLoader.SetActive(true);

        localStorePath = Path.Combine(Application.persistentDataPath, "store_data");

        // When offline, the version check is skipped and whatever store is already on disk is
        // loaded.
        if ( Singleton<Manager>.Instance.NoInternet() ) {
            TryLoadBestStore();
        } else {
            // Defaults to 0, so on first launch any positive server version triggers a download.
            int lastVersion = PlayerPrefs.GetInt("BSLastVersion", 0);
            WWW versionWWW = new WWW( storeServer + "/currentVersion" );
            yield return versionWWW;

            int version = 0;
            // Downloads only when the reply parses and is newer: stored 3 with reply "4" fetches
            // store-4.zip, while reply "3" or non-numeric text skips the download.
            if (int.TryParse(versionWWW.text, out version) && version > lastVersion) {
                WWW zipWWW = new WWW( storeServer + "/store-" + version.ToString() + ".zip" );
                yield return zipWWW;

                // The old store is deleted only after a successful download, and the version is
                // saved only after unzipping, so a failed download keeps the previous store and is
                // retried on the next launch.
                if ( zipWWW.isDone && String.IsNullOrEmpty( zipWWW.error ) ) {
                    if ( Directory.Exists( localStorePath ) ) {
                        Manager.DeleteDirectory( localStorePath );
                    }
                    Directory.CreateDirectory( localStorePath );
                    ZipFile.UnZip( localStorePath, zipWWW.bytes );
                    PlayerPrefs.SetInt("BSLastVersion", version);
                }
            }
            TryLoadBestStore();
        }
    }

    private void TryLoadBestStore() {
        carrotLoader.SetActive (false);
        // Only the directory's existence is checked, not whether store.json is inside it.
        if (Directory.Exists (localStorePath)) {
            Debug.Log ("Local store: " + localStorePath + " exists...");
            StartCoroutine (InitStoreContent (localStorePath));
        } else {
            string preloadPath = Path.Combine(Application.streamingAssetsPath, "store_preload");
            Debug.Log ("Local store: " + localStorePath + " does NOT exists... Using preload path at: " + preloadPath);
            StartCoroutine (InitStoreContent (preloadPath)); // If downloaded store not exists - try preloaded
        }
    }

    public void StoreClick(GameObject sender) {
    }

    /// <summary>
    /// Clears the deepest selection first; for example catIndex 2 with prodIndex 5 becomes
    /// prodIndex -1 and category 2's products are shown again, and with nothing selected the dialog
    /// hides instead.
    /// </summary>
    public void Back() {
        if (prodIndex >= 0) {
            prodIndex = -1;
        } else if (catIndex >= 0) {
            catIndex = -1;
        } else {
            HideDialog ();
            return;
        }

        StartCoroutine (InitStoreContent (lastPath));
    }

    /// <summary>
    /// The first pass counts one tick for each matching entry in items and in wearingItems whose
    /// product has pixelOffset. The count is finished before any download starts, so ticks cannot
    /// reach zero while matches are still waiting to start.
    /// </summary>
    private void updateLocalItems(JSONNode store) {
        int ticks = 0;
        foreach (JSONNode category in store["store"].AsArray) {
            foreach (JSONNode product in category["products"].AsArray) {
                Item localItem = Singleton<Manager>.Instance.data.items.Find( (Item i) => {
                    return i.name == product["name"].Value && i.type == ProductView.TypeToInt( product["type"].Value );
                });
                Item localItemWear = Singleton<Manager>.Instance.data.wearingItems.Find( (Item i) => {
                    return i.name == product["name"].Value && i.type == ProductView.TypeToInt( product["type"].Value );
                });
                if ( localItem != null && product ["pixelOffset"] != null ) {
                    ticks++;
                }

                if ( localItemWear != null && product ["pixelOffset"] != null ) {
                    ticks++;
                }
            }
        }

        foreach (JSONNode category in store["store"].AsArray) {
            foreach (JSONNode product in category["products"].AsArray) {
                // Update items
                Item localItem = Singleton<Manager>.Instance.data.items.Find( (Item i) => {
                    return i.name == product["name"].Value && i.type == ProductView.TypeToInt( product["type"].Value );
                });
                Item localItemWear = Singleton<Manager>.Instance.data.wearingItems.Find( (Item i) => {
                    return i.name == product["name"].Value && i.type == ProductView.TypeToInt( product["type"].Value );
                });
                Action<Item> updateItem = (Item item) => {
                    if ( item != null ) {
                        if (product ["pixelOffset"] != null) {
                            // pixelOffset is read as a two-element array of x then y.
                            int xOff = product ["pixelOffset"].AsArray [0].AsInt;
                            int yOff = product ["pixelOffset"].AsArray [1].AsInt;
                            item.offsetX = xOff;
                            item.offsetY = yOff;
                            StartCoroutine (
                                ProductView.DownloadItem (
                                localStorePath,
                                item,
                                product ["image"].Value,
                                () => {
                                ticks--;
                                if (ticks == 0) {
                                    // itemVersion cycles through 0, 1, 2, so a value of 2 wraps to
                                    // 0; it changes only when the last counted download reports
                                    // back.
                                    Singleton<Manager>.Instance.itemVersion = (Singleton<Manager>.Instance.itemVersion + 1) % 3;
                                }
                            })
                            );
                        }
                    }
                };

                updateItem( localItem );
                updateItem( localItemWear );
            }
        }
    }

	private IEnumerator InitStoreContent(string path) {
        lastPath = path;
        // Every child of contentView is removed, so each navigation rebuilds the view from
        // scratch.
        foreach (Transform item in contentView.transform) {
            Destroy( item.gameObject );
        }

        string jsonPath = Path.Combine(path, "store.json");
        // The JSON is re-read and re-parsed on every navigation, so updateLocalItems also reruns
        // each time.
        string jsonText = File.ReadAllText( jsonPath );
        Debug.Log( "jsonText: " + jsonText );
        JSONNode store = JSON.Parse(jsonText);

        updateLocalItems(store);

        // The three conditions are mutually exclusive; with catIndex at -1 the categories are
        // shown whatever prodIndex holds.
        if (catIndex == -1) {
            var categories = store ["store"].AsArray;
            StartCoroutine(LoopOverItems(path, categories));
        }

        if (catIndex != -1 && prodIndex == -1) {
            var categoryProducts = store ["store"].AsArray [catIndex] ["products"].AsArray;
            StartCoroutine(LoopOverItems(path, categoryProducts));
        }

        if ( catIndex != -1 && prodIndex != -1) {
            JSONClass product = store["store"].AsArray[catIndex]["products"][prodIndex].AsObject;
            StartCoroutine(RenderProduct (path, product));
        }

        yield return null;
	}

    private IEnumerator RenderProduct (string path, JSONNode product) {
        GameObject go = GameObject.Instantiate (productViewProto.gameObject);
        go.SetActive ( true );

        ProductView productView = go.GetComponent<ProductView>();
        // This is the sprite captured when the product tile was clicked in LoopOverItems.
        productView.productSprite = productSpriteClicked;
        productView.transform.SetParent (contentView.transform, false );

        RectTransform rt = productView.transform as RectTransform;
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = Vector2.zero;
        productView.url = path;
        productView.product = product;
        productView.Refresh ();
        yield return null;
    }

    /// <summary>
    /// Lays tiles out left to right. Categories advance x by 138 plus spacing, clothes by 64 plus
    /// spacing, and once x passes 200 the next row starts 100 lower. With spacing 4: category at x
    /// 0, then x 142, then x 284, which wraps to x 0, y -100.
    /// </summary>
    private IEnumerator LoopOverItems (string path, JSONArray items) {
        int x = 0;
        int y = 0;

        int i = 0;
        foreach (JSONNode item in items) {
            string type = item["type"].Value;
            var images = item["images"].AsArray;
            // The first images entry is the category icon; Clothes items replace this path with
            // their image field below.
            var image = images[0].Value;
            int price = item["price"].AsInt;

            string fullImagePath = Path.Combine(path, image);

            Debug.Log( "fullImagePath: " + fullImagePath );

            // i counts every entry, including unknown types, so idx always equals the array index
            // that InitStoreContent uses when this tile is clicked.
            int idx = i;
            if (type == "Category") {
                GameObject obj = Instantiate(buttonProto);
                obj.SetActive( true );

                obj.transform.SetParent(contentView.transform, false);

                Image im = obj.GetComponent<Image>();
                bool done = false;

                Action<int> runWithIdx = (int idx_) =>StartCoroutine (LoadSprite (fullImagePath, (Sprite s) => {
                    done = true;
                    Debug.Log("Added " + fullImagePath);
                    im.sprite = s;
                    im.rectTransform.sizeDelta = new Vector2(69, 40);
                    // x and y are captured variables, so this position depends on the callback
                    // running before x is advanced below.
                    im.rectTransform.anchoredPosition = new Vector2 (x, y);

                    obj.GetComponent<Button>().onClick.AddListener (() => {
                        catIndex = idx_;
                        StartCoroutine (InitStoreContent (path));
                    });
                }));
                runWithIdx(idx);

                // LoadSprite invokes its callback before its first yield, so done is normally
                // already true here.
                while (!done) {
                    yield return new WaitForEndOfFrame();
                }

                // The advance is 138 even though the sprite is sized 69 wide.
                x += 138;
                x += spacing;
            } else if (type == "Clothes") {
                
                GameObject obj = Instantiate (productPlaceProto );
                obj.SetActive( true );

                obj.transform.SetParent(contentView.transform, false );

                ProductPlace productPlace = obj.GetComponent<ProductPlace>();
                RectTransform rt = productPlace.transform as RectTransform;
                rt.anchoredPosition = new Vector2(x, y);

                bool done = false;
                var icon = item["image"].Value;

                fullImagePath = Path.Combine(path, icon);
                Debug.Log("fullImagePath " + fullImagePath);
                Action<int> runWithIdx = (int idx_) =>StartCoroutine (LoadSprite (fullImagePath, (Sprite s) => {
                    productPlace.productImage.sprite = s;
                    productPlace.price.text = price + string.Empty;

                    obj.GetComponent<Button>().onClick.AddListener (() => {
                        // Remembered so the product detail view can show the same preview sprite.
                        productSpriteClicked = s;
                        prodIndex = idx_;
                        StartCoroutine (InitStoreContent (path));
                    });

                    done = true;
                }
                ));
                runWithIdx(idx);

                while (!done) {
                    yield return new WaitForEndOfFrame();
                }

                x += 64;
                x += spacing;
            }

            // The wrap check runs after every entry, including ones of neither type, which advance
            // nothing.
            if (x > 200) {
                y -= 100;
                x = 0;
            }

            i++;
        }
    }

    /// <summary>
    /// Path.Combine returns the second argument unchanged when it is rooted, so absolute paths from
    /// LoopOverItems bypass persistentDataPath. Returns null when the file is missing, which leaves
    /// the tile's image without a sprite.
    /// </summary>
    public static Sprite GetCacheSprite( string url ) {
        if ( String.IsNullOrEmpty( url ) ) {
            return null;
        }

        string fullCachePath =  Path.Combine(Application.persistentDataPath, url);
        if (File.Exists( fullCachePath )) {
            byte[] cacheBytes = File.ReadAllBytes( fullCachePath );
            // The 4x4 size is replaced by LoadImage with the decoded image's size, and point
            // filtering shows pixels without smoothing.
            Texture2D cacheTexture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            cacheTexture.filterMode = FilterMode.Point;
            cacheTexture.LoadImage(cacheBytes);

            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite res = Sprite.Create(cacheTexture, new Rect(0f, 0f, cacheTexture.width, cacheTexture.height), new Vector2(0.5f, 0.5f));
            return res;
        } else {
            return null;
        }
    }

    /// <summary>
    /// The sprite is loaded synchronously and handed to the callback before the first yield.
    /// </summary>
    public IEnumerator LoadSprite( string absoluteImagePath, Action<Sprite> cb) {
        cb (GetCacheSprite( absoluteImagePath ));
        yield return null;
    }

    #region HIDE_SHOW_HOTWEEN
    private void ShowComplete() {
        isShowing = false;
        isOpen = true;
    }

    private void HideComplete() {
        isShowing = false;
        isOpen = false;
        this.gameObject.SetActive( false );
    }

    /// <summary>
    /// Slides the dialog down to y -800 over one second; HideComplete deactivates it once the tween
    /// finishes.
    /// </summary>
    public void HideDialog() {
        isShowing = true;
        Vector3 pos = this.transform.localPosition;
        pos.y = -800f;
        HOTween.To(this.transform, 1f, new TweenParms ()
            .Prop ("localPosition", pos)
            .Ease (EaseType.EaseInOutQuint)
            .OnComplete (HideComplete)
        );
    }

    public void ShowDialog() {
        // Activated before tweening so the slide up to y 0 is visible from the start.
        this.gameObject.SetActive( true );
        isShowing = true;
        Vector3 pos = this.transform.localPosition;
        pos.y = 0f;
        HOTween.To(this.transform, 1f, new TweenParms ()
            .Prop ("localPosition", pos)
            .Ease (EaseType.EaseInOutQuint)
            .OnComplete (ShowComplete)
        );
    }
    #endregion
}
