using UnityEngine;

public class DisplayMetricsUtil {

	/// <summary>
	/// Scales the style's font size from density-independent pixels (160 dpi) to the screen's pixels.
	/// </summary>
	public static GUIStyle DpToPixel (GUIStyle style) {
		style.fontSize = (int)(style.fontSize * Screen.dpi / 160);
		return style;
	}
}
