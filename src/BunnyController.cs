/*
 * Drives the player character: taps make it jump up to a set count, physics is limited to vertical
 * motion at a fixed screen x, cameras follow its height, and collisions decide landing or death.
 * Run state lives in the shared Singleton<Manager> instance, which Start resets and the other
 * methods read and update. The first tap sets isBegan and schedules StartLevel 1.5 seconds later,
 * which adds bars and starts the barrier coroutine. GameOver freezes play and opens the game-over
 * window, and TakeSafePosition holds control until a bar lies under the character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunnyController : MonoBehaviour
{
    /// <summary>
    /// Counts taps since the last landing, and a tap jumps only while jumpCount stays at or under
    /// maxJumpCount. With 2, the third tap raises it to 3 and does nothing until DefaultCollision
    /// resets it to 0.
    /// </summary>
    public int maxJumpCount = 2;
    public int jumpCount;

    public float lastRotateTime;

    public float jumpDebounce;

    public Quaternion finalRotation;

    public Texture2D deadImage;
    public Texture2D lifeImage;

    public GameObject barriers;
    public GameObject killArea;
    public GameObject separatedCoin;
    public GameObject scoreToHide;
    public GameObject poof;

    public GameObject bunnyInner;

    public GameObject gameOverWindow;

    public bool justKilledQueen = false;
    /// <summary>
    /// While true, TakeSafePosition owns the position: FixedUpdate stops pinning x and TouchDown
    /// ignores taps.
    /// </summary>
    public bool safeChecking = false;

    public SpriteButton muteButton;

    public Camera cloudCam;
    public Camera forestCam;

    public AudioSource hitSound;
    public AudioSource killBirdSound;
    public AudioSource queenHitSound;
    public AudioSource jumpSound;
    public AudioSource explodeSound;

    private Vector2 originalMainTextureScale;

    /// <summary>
    /// World x at 30% of screen width, recomputed in Update whenever the width changes;
    /// oldScreenWidth starts at 0, so the first Update sets it.
    /// </summary>
    private float startX;
    private float oldScreenWidth;
    private float jumpTime;

    private BarrierManager bam;
    private Manager manager;
    private BarsManager barsManager;
    private PowerUpController powerUpController;

    // Use this for initialization
    void Start()
    {
        powerUpController = GetComponent<PowerUpController>();
        barsManager = GameObject.Find("Bars").GetComponent<BarsManager>();

        originalMainTextureScale = bunnyInner.GetComponent<Renderer>().material.mainTextureScale;

        manager = Singleton<Manager>.Instance;

        manager.queen = UnityEngine.Random.Range(0, 10);
        manager.isBegan = false;
        manager.isGameOver = false;
        manager.touchedBarOnce = false;
        manager.lastBarHeight = 0;
        manager.birdsAdded = false;
        manager.justGotRanked = false;
        manager.coins = manager.kills = 0;
        manager.isInstantReplay = false;
        manager.blockInstantReplay = false;
        manager.highestBar = -5;

        manager.PostDefaultEvent("Started Playing");
    }

    void FixedUpdate()
    {
        if (!manager.isGameOver)
        {

            Quaternion rotation = transform.rotation;
            // Half a second after the last jump, rotation eases back to upright. With a 0.02 s
            // fixed step, t is 0.1, closing a tenth of the remaining angle each step.
            if (jumpTime + 0.5 < Time.time)
            {
                finalRotation = Quaternion.Euler(Vector3.zero);
                rotation = Quaternion.Slerp(rotation, finalRotation, Time.fixedDeltaTime * 5);
            }
            if (!safeChecking)
            {
                // Pinning x and clearing horizontal and angular velocity leave physics only
                // vertical motion.
                transform.position = new Vector2(startX, transform.position.y);
            }
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
            GetComponent<Rigidbody2D>().angularVelocity = 0;

            transform.rotation = rotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (oldScreenWidth != Screen.width)
        {
            startX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.3f, 0, 0)).x;
            oldScreenWidth = Screen.width;
        }

        // Taps are ignored while the mute button reports a press, so muting does not also jump.
        if (Input.GetMouseButtonDown(0) && !muteButton.mouseDown)
        {
            TouchDown();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AutoFade.LoadLevel(0, .5f, .5f, Color.black);
        }
        // Cameras follow only above 0.3: the main camera stays 0.3 below the character, while the
        // cloud and forest cameras move at 0.1 and 0.75 of that rate. At y 10.3 they sit at 10,
        // -49 and -82.5.
        if (transform.position.y > .3f)
        {
            Camera.main.transform.position = new Vector3(0, transform.position.y - .3f, Camera.main.transform.position.z);
            cloudCam.transform.position = new Vector3(cloudCam.transform.position.x, (transform.position.y - .3f) * 0.1f - 50, cloudCam.transform.position.z);
            forestCam.transform.position = new Vector3(forestCam.transform.position.x, (transform.position.y - .3f) * 0.75f - 90, forestCam.transform.position.z);
        }
    }

    /// <summary>
    /// Run by name through Invoke 1.5 seconds after the first tap; the local barsManager shadows
    /// the field.
    /// </summary>
    void StartLevel()
    {
        BarsManager barsManager = GameObject.Find("Bars").GetComponent<BarsManager>();
        barsManager.AddBars();
        if (this.barriers != null)
        {
            bam = barriers.GetComponent<BarrierManager>();
            StartCoroutine(bam.BarrierCheck(barsManager));
        }
    }

    void TouchDown()
    {
        if (Singleton<Manager>.Instance.isGameOver || safeChecking)
        {
            return;
        }
        jumpCount++;

        if (jumpCount <= maxJumpCount)
        {
            lastRotateTime = Time.deltaTime;
            jumpDebounce = Time.time + 0.5f;
            // Clearing velocity first makes every jump start from rest, so its height does not
            // depend on how fast the character was falling.
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 400));
            transform.rotation = Quaternion.AngleAxis(30, Vector3.forward);
            jumpTime = Time.time;

            if (!Singleton<Manager>.Instance.soundMuted)
            {
                jumpSound.Play();
            }
        }
        // Only the first tap of a run gets here, since it sets isBegan. During an instant replay
        // it also resumes the game, restarts the animation and reactivates the barrier manager.
        if (!Singleton<Manager>.Instance.isBegan && !Singleton<Manager>.Instance.isGameOver)
        {
            if (Singleton<Manager>.Instance.isInstantReplay)
            {
                Singleton<Manager>.Instance.ResumeGame();
                Animate();
                if (bam != null)
                {
                    bam.active = true;
                }
                manager.isInstantReplay = false;
            }
            // GameObject.Find returns only active objects, so an active object named Hand must
            // exist or SetActive throws.
            GameObject hand = GameObject.Find("Hand");
            hand.SetActive(false);
            Singleton<Manager>.Instance.isBegan = true;
            Invoke("StartLevel", 1.5f);
        }
    }

    /// <summary>
    /// Casts against layer mask 512, that is layer 9 only, and returns the first object hit within
    /// distance, or null.
    /// </summary>
    GameObject HasObstacle(Vector2 pos, Vector2 dir, string tag, int distance)
    {
        RaycastHit2D rh = Physics2D.Raycast(pos, dir, distance, 512);
        if (rh.collider != null && rh.transform != null)
        {
            return rh.transform.gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Each frame this pins the kinematic character 1.5 above manager.highestBar at startX and
    /// casts 4 units down from both edges of its renderer bounds. Only when both rays hit the same
    /// object, one object under its whole width, does it restore physics and end; otherwise it
    /// keeps looping.
    /// </summary>
    public IEnumerator TakeSafePosition()
    {
        safeChecking = true;
        GetComponent<Rigidbody2D>().isKinematic = true;

        manager.SetAllBars(true);

        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
        while (safeChecking)
        {
            Vector3 pos = transform.position;
            pos.y = manager.highestBar + 1.5f;
            pos.x = startX;

            transform.position = pos;


            Bounds b = transform.GetComponent<Renderer>().bounds;

            GameObject obs1 = HasObstacle(new Vector2(b.min.x, pos.y), new Vector2(0, -4), "TakeSafePosition[bunny]", 4);
            GameObject obs2 = HasObstacle(new Vector2(b.max.x, pos.y), new Vector2(0, -4), "TakeSafePosition[bunny]", 4);
            if (obs1 != null && obs2 != null)
            {
                if (obs2 == obs1)
                {
                    safeChecking = false;
                    GetComponent<Rigidbody2D>().isKinematic = false;

                    manager.SetAllBars(false);
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Undoes GameOver's texture change, restoring the life image, zero offset and the scale
    /// captured in Start.
    /// </summary>
    public void Reanimate()
    {
        bunnyInner.GetComponent<Renderer>().material.mainTexture = lifeImage;
        bunnyInner.GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;
        bunnyInner.GetComponent<Renderer>().material.mainTextureScale = originalMainTextureScale;
    }

    public void Animate()
    {
        TileAnimation ta = bunnyInner.GetComponent<TileAnimation>();
        ta.animate = true;
    }

    public void GameOver()
    {
        // Repeated hits, such as several collisions in one step, produce only one game over.
        if (manager.isGameOver)
        {
            return;
        }

        if (!Singleton<Manager>.Instance.soundMuted)
        {
            hitSound.Play();
        }

        if (bam != null)
        {
            bam.active = false;
        }

        Singleton<Manager>.Instance.isGameOver = true;
        Singleton<Manager>.Instance.PauseGame();

        bunnyInner.GetComponent<Renderer>().material.mainTexture = deadImage;
        bunnyInner.GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;
        bunnyInner.GetComponent<Renderer>().material.mainTextureScale = Vector2.one;

        TileAnimation ta = bunnyInner.GetComponent<TileAnimation>();
        ta.animate = false;

        scoreToHide.SetActive(false);
        gameOverWindow.SetActive(true);

        GameOverController goc = gameOverWindow.GetComponent<GameOverController>();

        goc.Open();
    }

    public void ShowScore()
    {
        scoreToHide.SetActive(true);
    }

    /// <summary>
    /// The bird stays active but invisible, and turning off kinematic lets physics drop it. Kills
    /// here count even after game over, unlike in KillAllBirdsInFormation.
    /// </summary>
    public void KillBird(GameObject go)
    {

        go.GetComponent<Rigidbody2D>().isKinematic = false;
        if (!Singleton<Manager>.Instance.soundMuted)
        {
            killBirdSound.Play();
        }
        Singleton<Manager>.Instance.kills++;

        GameObject poofCopy = Instantiate(poof);
        poofCopy.transform.position = go.transform.position;
        poofCopy.SetActive(true);

        go.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Kills each child bird 0.08 seconds apart, leaving a poof and a coin at each; justKilledQueen
    /// stays true until the last child is done.
    /// </summary>
    public IEnumerator KillAllBirdsInFormation(Transform formation)
    {
        float pitch = 1f;

        justKilledQueen = true;
        foreach (Transform child in formation)
        {
            GameObject go = child.gameObject;
            BirdController childBC = go.GetComponent<BirdController>();
            childBC.isDead = true;

            go.GetComponent<Rigidbody2D>().isKinematic = false;
            go.SetActive(false);

            GameObject poofCopy = Instantiate(poof);
            poofCopy.transform.position = go.transform.position;
            poofCopy.SetActive(true);

            GameObject coin = Instantiate(separatedCoin);
            coin.transform.position = go.transform.position;
            coin.SetActive(true);

            if (!Singleton<Manager>.Instance.soundMuted)
            {
                // Each chime plays on a temporary object at a rising pitch of 1.0, 1.2, 1.4 and so
                // on. The object is destroyed after clip length divided by pitch, so a 1 s clip at
                // 1.2 lasts about 0.83 s.
                GameObject clone = new GameObject();
                clone.AddComponent<AudioSource>();
                clone.GetComponent<AudioSource>().pitch = pitch;

                clone.GetComponent<AudioSource>().PlayOneShot(queenHitSound.clip, 1f);

                GameObject.Destroy(clone, (queenHitSound.clip.length / pitch));
                pitch += 0.2f;
            }

            if (!manager.isGameOver)
            {
                manager.kills++;
            }
            yield return new WaitForSeconds(0.08f);
        }
        justKilledQueen = false;
    }

    public void DefaultCollision(Collision2D collision)
    {
        string cName = collision.collider.name;
        string cTag = collision.collider.tag;
        if (cTag.Equals("Bar"))
        {
            // A bar is landed on when its pivot is below the character's bottom, y minus half
            // localScale.y. At y 2 and scale 1 the bottom is 1.5, so a bar at 1.2 is a landing and
            // one at 1.8 is fatal.
            bool cb = collision.collider.transform.position.y < transform.position.y - transform.localScale.y / 2;

            if (cb)
            {
                // Within the debounce after a jump, the bar just left does not refill the jumps.
                if (jumpDebounce < Time.time)
                {
                    jumpCount = 0;
                    Singleton<Manager>.Instance.touchedBarOnce = true;
                }
            }
            else
            {
                GameOver();
            }
        }
        // Grass is fatal once any bar has been landed on; before that it only refills the jumps.
        // When this branch runs, the Barrier check below is skipped.
        if (cName.Equals("Grass") && jumpDebounce < Time.time)
        {
            if (Singleton<Manager>.Instance.touchedBarOnce)
            {
                GameOver();
            }
            jumpCount = 0;
        }
        else if (cTag.Equals("Barrier"))
        {
            GameOver();
        }
    }
}
