/*
 * Keeps a pool of cloud copies drifting left across the given camera's view. Start spreads them
 * over the right half, and Update moves each one and, once it leaves on the left, places it past
 * the right edge with a fresh texture. lastCloud tracks the most recently placed cloud so new ones
 * stay at least minDistance.x behind it.
 */
using UnityEngine;
using System.Collections;

public class CloudManager : MonoBehaviour
{
	public Texture2D cloud1;
	public Texture2D cloud2;
	public GameObject cloudPrototype;
	public int amountOfClouds;
	public int minVisibleClouds;

	public float speed;

	public new Camera camera;

	public Vector2 minDistance;

	private ArrayList clouds;

	private GameObject lastCloud;

	public float maxY = 1.0f;
	public float minY = 0.8f;

	 /// <summary>
	 /// Picks viewport x between 0.5 and 1 and y between minY and maxY. With behindScreen it uses
	 /// the right edge plus one prototype width instead, so the cloud starts out of view.
	 /// </summary>
	 Vector3 randomPos(bool behindScreen = false)
	{
		float x = Random.Range(0.5f, 1.0f);
		if (behindScreen)
		{
			x = 1.0f;
		}
		Vector3 pos = camera.ViewportToWorldPoint(new Vector3(x, Random.Range(minY, maxY), 0.0f));

		if (behindScreen)
		{
			pos.x += cloudPrototype.transform.localScale.x;
		}

		pos.z = cloudPrototype.transform.position.z;
		return pos;
	}

	private Texture2D RandomCloudTexture()
	{
		return Random.Range(0, 2) == 0 ? cloud1 : cloud2;
	}

	// Use this for initialization
	void Start()
	{
		if (camera == null)
		{
			camera = Camera.main;
		}
		clouds = new ArrayList();

		for (int i = 0; i < amountOfClouds; i++)
		{
			GameObject clone = Instantiate(cloudPrototype);
			clone.SetActive(true);
			clone.name = "Cloud " + i;

			clone.GetComponent<Renderer>().material.mainTexture = RandomCloudTexture();
			clone.transform.parent = transform;
			Vector3 pos = randomPos();

			if (lastCloud != null)
			{
				Vector3 lastPos = lastCloud.transform.position;
				if (pos.x - lastPos.x < minDistance.x)
				{
					pos.x = lastPos.x + minDistance.x * (i);
				}
			}
			clone.transform.position = pos;
			lastCloud = clone;
			clouds.Add(clone);
		}
	}

	// Update is called once per frame
	void Update()
	{
		foreach (GameObject cloud in clouds)
		{
			cloud.transform.position -= new Vector3(speed * Time.deltaTime, 0, 0);

			// Tests the point one localScale.x right of the cloud's position, so the cloud is
			// recycled once that point passes the left edge.
			Vector3 pos = camera.WorldToViewportPoint(new Vector3(cloud.transform.position.x + cloud.transform.localScale.x, cloud.transform.position.y, cloud.transform.position.z));
			if (pos.x < 0)
			{
				Vector3 newPos = randomPos(true);
				Vector3 lastPos = lastCloud.transform.position;
				if (newPos.x - lastPos.x < minDistance.x)
				{
					newPos.x = lastPos.x + minDistance.x;
				}

				cloud.GetComponent<Renderer>().material.mainTexture = RandomCloudTexture();
				cloud.transform.position = newPos;
				lastCloud = cloud;
			}
		}
	}
}
