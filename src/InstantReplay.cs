using UnityEngine;
using Holoville.HOTween;
using System;
using Heyzap;
/// <summary>
/// Runs the button that offers a rewarded video to continue the round. RefreshEnabled enables it
/// only when an incentivized ad is available and replays are not blocked; when disabled, SetEnabled
/// greys it out and turns off its collider. After a completed view, AdViewFinished blocks further
/// replays and shrinks the game-over screen. InstantReplayAnimationComplete then resets the Manager
/// flags and reanimates the bunny.
/// </summary>
public class InstantReplay : MonoBehaviour {
	public GameObject gameOver;
	public GameObject hand;
	public GameObject videoSpotlightFocus;
	public BunnyController bunny;
	public Color disabledColor;
	public Color disabledIconColor;
	public tk2dSprite icon;
	
	bool inited;
	bool enabled_;
	Color originalColor;
	Color originalIconColor;
	tk2dSlicedSprite sprite;
	
	void Awake() {
	
	}
	
	public void RefreshEnabled() {
		
		bool should_be_enabled = HZIncentivizedAd.isAvailable();
		if (Manager.Instance.blockInstantReplay)
			should_be_enabled = false;
		SetEnabled(should_be_enabled);
	}
	
	/// <summary>
	/// The spotlight hint is marked as shown the first time the button is enabled, so it appears at
	/// most once while that preference is kept.
	/// </summary>
	public void RefreshSpotlight() {
		bool should_display = false;
		if (enabled_) {
			should_display = PlayerPrefs.GetInt ("instantreplay_balloon_shown", 0) == 0;
			PlayerPrefs.SetInt ("instantreplay_balloon_shown", 1);
		}
		if (should_display) {
			videoSpotlightFocus.GetComponent<SpotlightFocus> ().Fade (true);
		}
	}
	
	/// <summary>
	/// The first call caches the sprite's and icon's original colours, so enabling again later
	/// restores them.
	/// </summary>
	void SetEnabled(bool enabled) {
		if (!inited) {
			sprite = GetComponent<tk2dSlicedSprite>();
			originalColor = sprite.color;
			originalIconColor = icon.color;
			inited = true;
		}
		enabled_ = enabled;
		if (enabled) {
			sprite.color = originalColor;
			sprite.GetComponent<BoxCollider>().enabled = true;
			icon.color = originalIconColor;
		} else {
			icon.color  = disabledIconColor;
			sprite.color = disabledColor;
			sprite.GetComponent<BoxCollider>().enabled = false;
		}
		
	}

	void InstantReplayAnimationComplete() {
		Manager.Instance.PostDefaultEvent("User did finish instant replay video");
		
		StartCoroutine(bunny.TakeSafePosition());
		bunny.ShowScore();
		Manager mgr = Manager.Instance;
		mgr.isInstantReplay = true;
		// Clearing isBegan and isGameOver returns play to the pre-start state;
		// GameOverZoneController ignores collisions while isBegan is false.
		mgr.isBegan = false;
		mgr.isGameOver = false;
		hand.SetActive(true);
		bunny.Reanimate();
	}
	
	void AdViewFinished() {
		// Blocking further replays.
		Manager.Instance.blockInstantReplay = true;
		TweenParms myAnimation = new TweenParms()
			.Prop("localScale", new Vector3(0,0,0))
			.Ease(EaseType.EaseInOutSine)
			.OnComplete(InstantReplayAnimationComplete);
		HOTween.To (gameOver.transform, 0.5f, myAnimation);	
	}
	
	void InstantReplayVideo() {
		// Volume is captured before the ad, so the "hide" and "failed" states restore it after
		// muting.
		float origVolume = AudioListener.volume;
		Manager.Instance.PostDefaultEvent ("Doing instant replay");
		HZIncentivizedAd.fetch();

		HZIncentivizedAd.AdDisplayListener listener = (string adState, string adTag) =>
		{
			Manager.Instance.PostDefaultEvent ("Instant Replay State " + adState);
			
        	if( adState.Equals("show") ) {

				// Pausing time and muting audio while the ad shows; "hide" and "failed" undo both.
				Time.timeScale = 0;
				AudioListener.volume = 0;
			}
			if( adState.Equals("hide") ) {
				Time.timeScale = 1;
				AudioListener.volume = origVolume;
			}
			if( adState.Equals("click") ) {
			}
			if( adState.Equals("failed") ) {
				Time.timeScale = 1;
				AudioListener.volume = origVolume;
			}
			if( adState.Equals("available") ) {
			}
			if( adState.Equals("fetched_failed") ) {
			}
			// Only a completed view grants the replay; an incomplete result leaves the game-over
			// screen as it is.
			if( adState.Equals("incentivized_result_complete") ) {
				AdViewFinished();
			}
			if( adState.Equals("incentivized_result_incomplete") ) {
			}
		};
 
		HZIncentivizedAd.setDisplayListener(listener);

		if(HZIncentivizedAd.isAvailable()) {
    		HZIncentivizedAd.show();
		}
	}
}
