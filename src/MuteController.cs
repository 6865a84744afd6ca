/*
 * Shows and toggles a mute flag held by the shared Manager singleton, and persists it in
 * PlayerPrefs under "GameIsMuted" as 1 or 0. Start subscribes MuteClick to the SpriteButton and
 * reapplies the saved value through SetMute. RefreshMute then swaps the sprite to match the flag.
 */
using UnityEngine;

public class MuteController : MonoBehaviour {

	public Sprite mutedSprite;
	public Sprite unmutedSprite;
	public int clickedMuteInFrame = 0;

	/// <summary>
	/// Static, so it survives scene loads: only the first MuteController started in the process
	/// looks up the music object and keeps it alive.
	/// </summary>
	private static bool initedOnce = false;
	
	private void RefreshMute(){
		
		if(Singleton<Manager>.Instance.soundMuted){
			GetComponent<SpriteRenderer>().sprite = mutedSprite;
		} else {
			GetComponent<SpriteRenderer>().sprite = unmutedSprite;
		}
	}
	
	// Use this for initialization
	void Start () {
		SpriteButton sprite = GetComponent<SpriteButton>();
		sprite.buttonClick += MuteClick;
		
		if (!initedOnce) {
			Singleton<Manager>.Instance.music = GameObject.Find ("Game Music");
			DontDestroyOnLoad(Singleton<Manager>.Instance.music);
			initedOnce = true;
		}
		Singleton<Manager>.Instance.SetMute(PlayerPrefs.GetInt("GameIsMuted", 0) == 1);
		
		RefreshMute();
	}
	
	void MuteClick (object sender){
		Singleton<Manager>.Instance.SetMute(!Singleton<Manager>.Instance.soundMuted);
		RefreshMute();
		// Runs after SetMute, so the stored value is the flag's state after the toggle.
		PlayerPrefs.SetInt("GameIsMuted", Singleton<Manager>.Instance.soundMuted ? 1 : 0);
	}
}
