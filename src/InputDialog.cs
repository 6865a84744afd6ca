/*
 * Dialog with a text field and a label. It is tweened in and out in the scene, and its
 * immediate-mode GUI is drawn over two positioner objects. It converts their positions to screen
 * rects on Start and on every tween step. The defaultValue acts as a placeholder: it is cleared
 * when the field gains focus or is clicked, and restored when the field is left empty. OK and
 * Cancel pass the dialog itself as sender to the subscribed callbacks. isShowing is true during a
 * tween, and isOpen becomes true only after showing completes.
 */
using UnityEngine;
using Holoville.HOTween;
public class InputDialog : MonoBehaviour {
	public GameObject textFieldPositioner;
	public GameObject labelPositioner;
	public Rect convertedRectTF;
	public Rect convertedRectLBL;
	
	
	
	public GUIStyle textFieldStyle;
	public GUIStyle labelStyle;
	public InputDialogCallback onOK;
	public InputDialogCallback onCancel;
	public string currentValue = string.Empty;
	public string label = string.Empty;
	public string defaultValue = string.Empty;
	public float fontPercentage = 1.0f;
	public bool focusLock;
	public bool isShowing;
	public bool isOpen;
	public new Camera camera;
		
	void ShowComplete () {
		
		isShowing = false;
		isOpen = true;
		
	}
	
	void HideComplete () {
		isShowing = false;
		isOpen = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Recomputes the screen rects each tween frame so the GUI controls move with the sliding
	/// dialog.
	/// </summary>
	void ShowStep() {
		convertedRectTF = Manager.GUIRectWithObject(textFieldPositioner,camera);
		convertedRectLBL = Manager.GUIRectWithObject(labelPositioner,camera);
	}
	
	/// <summary>
	/// Slides to y = 0.5 over one second; the object is activated first so it can be drawn during
	/// the slide.
	/// </summary>
	public void ShowDialog() {
		gameObject.SetActive(true);
		isShowing = true;
		Vector3 pos = transform.localPosition;
		pos.y = 0.5f;
		HOTween.To (transform, 1, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInOutQuint).OnComplete(ShowComplete).OnUpdate(ShowStep));
		
	}
	
	/// <summary>
	/// Slides down to y = -8, and HideComplete then deactivates the object.
	/// </summary>
	public void HideDialog() {
		isShowing = true;
		Vector3 pos = transform.localPosition;
		pos.y = -8;
		HOTween.To (transform, 1, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInOutQuint).OnComplete(HideComplete).OnUpdate(ShowStep));

	}
	
	void Start () {
		if (camera==null) camera = Camera.main;
		convertedRectTF = Manager.GUIRectWithObject(textFieldPositioner,camera);
		convertedRectLBL = Manager.GUIRectWithObject(labelPositioner,camera);
		// Converts both styles through DisplayMetricsUtil.DpToPixel once, at start-up.
		labelStyle = DisplayMetricsUtil.DpToPixel(labelStyle);
		textFieldStyle = DisplayMetricsUtil.DpToPixel(textFieldStyle);
	}
	
	/// <summary>
	/// An empty value becomes the default before the callback, so the receiver never gets an empty
	/// nickname. A handler must be subscribed beforehand.
	/// </summary>
	void CancelClick() {
		if (currentValue==string.Empty) currentValue = defaultValue;
		onCancel(this);
	}
	
	void OkClick() {
		if (currentValue==string.Empty) currentValue = defaultValue;
		onOK(this);
	}
	
	void OnGUI () {
		// Font size tracks the field width; for example, a width of 400 px at 0.05 gives size 20.
		labelStyle.fontSize = (int)(convertedRectTF.width*fontPercentage);
		textFieldStyle.fontSize = (int)(convertedRectTF.width*fontPercentage);
		GUI.skin.settings.cursorColor = Color.black;
		GUI.SetNextControlName("Text1");
		// Input is capped at 20 characters.
		currentValue = GUI.TextField( convertedRectTF, currentValue, 20, textFieldStyle);
		
		if (Event.current.type == EventType.Repaint) {
			if (GUI.GetNameOfFocusedControl()=="Text1") {
				// focusLock makes the placeholder clear only once per focus, so a typed value
				// equal to the default is not wiped again. Losing focus resets the lock.
				if (currentValue==defaultValue&&!focusLock) {
					currentValue = string.Empty;
					focusLock = true;
				}
			} else {
				focusLock = false;
				if (currentValue==string.Empty) currentValue = defaultValue;
			}
		}

		if (Event.current.type == EventType.MouseDown&&convertedRectTF.Contains(Event.current.mousePosition)) {
			if (currentValue==defaultValue&&!focusLock) {
				currentValue = string.Empty;
				focusLock = true;
			}
		}
		
		
		GUI.Label(convertedRectLBL,label,labelStyle);
		
	
	}
	
	
	public delegate void InputDialogCallback(object sender);
}
