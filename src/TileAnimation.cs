using UnityEngine;

/// <summary>
/// Sprite-sheet animation on the renderer's material: the sheet holds columns × rows tiles, shown in order
/// at framesPerSecond while animate is set.
/// </summary>
public class TileAnimation : MonoBehaviour {

	public delegate void FrameChange(object sender);
	public FrameChange onFrameChange;

	public int columns = 1;
	public int rows = 1;
	public float framesPerSecond = 10f;
	public bool animate = true;
	public int currentFrame;

	private float frameTime;

	void Awake () {
		// One tile of the sheet fills the renderer.
		GetComponent<Renderer> ().material.mainTextureScale = new Vector2 (1f / columns, 1f / rows);
	}

	void Update () {
		if (!animate) {
			return;
		}
		frameTime += Time.deltaTime;
		if (frameTime < 1f / framesPerSecond) {
			return;
		}
		frameTime -= 1f / framesPerSecond;
		currentFrame = (currentFrame + 1) % (columns * rows);

		// Texture offsets count from the bottom left, so the sheet's first row is the top one.
		int column = currentFrame % columns;
		int row = currentFrame / columns;
		GetComponent<Renderer> ().material.mainTextureOffset = new Vector2 ((float)column / columns, 1f - (row + 1f) / rows);

		if (onFrameChange != null) {
			onFrameChange (this);
		}
	}
}
