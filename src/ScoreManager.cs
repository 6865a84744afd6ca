/*
 * Copies the run's coin and kill counts from the Manager into two text meshes every 0.1 seconds
 * through InvokeRepeating, starting at once. After each update it redraws their outlines when both
 * counters have an OutlineUpdater.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {
	
	public GameObject killCounter;
	public GameObject coinCounter;
	
	private TextMesh killText;
	private TextMesh coinText;

	private OutlineUpdater killTextOutline;
	private OutlineUpdater coinTextOutline;
	
	// Use this for initialization
	void Start () {
		coinText = coinCounter.GetComponent<TextMesh>();
		killText = killCounter.GetComponent<TextMesh>();
		
		killTextOutline = killCounter.GetComponent<OutlineUpdater>();
		coinTextOutline = coinText.GetComponent<OutlineUpdater>();
		
		InvokeRepeating("ScoreTick", 0, 0.1f);
	}
	
	private void ScoreTick () {
		coinText.text = Singleton<Manager>.Instance.coins + string.Empty;
		killText.text = Singleton<Manager>.Instance.kills + string.Empty;
		
		// If either outline component is missing, neither outline is redrawn, though both texts
		// are still updated.
		if (coinTextOutline == null || killTextOutline == null) 
			return;

		coinTextOutline.UpdateOutline();
		killTextOutline.UpdateOutline();
	}
}
