using UnityEngine;

/// <summary>
/// A MonoBehaviour of which one lives at a time. Instance gives the live one, or makes a GameObject holding
/// one, kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject (typeof(T).Name);
				DontDestroyOnLoad (go);
				// Awake sets instance, so the subclass's own Awake can already read Instance.
				go.AddComponent<T> ();
			}
			return instance;
		}
	}

	protected virtual void Awake () {
		instance = this as T;
	}
}
