/*
 * A mouse press shows the buttonDown object, and releasing over the same collider invokes
 * buttonClick with the button as sender.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;

public class SpriteButton : MonoBehaviour
{
	public delegate void ButtonClick(object sender);
	public ButtonClick buttonClick;

	public string title = string.Empty;

	public bool mouseDown = false;

	public GameObject buttonDown;

	private TextMesh[] labels;

	// Use this for initialization
	void Start()
	{
		labels = GetComponentsInChildren<TextMesh>();
		foreach (TextMesh label in labels)
		{
			label.text = title;
		}
	}

	void Update()
	{
		// While pressed, a zero-length ray at the pointer tests what lies under it. Moving off,
		// detected by collider name, cancels the press without a click.
		if (mouseDown)
		{
			RaycastHit2D rh = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (rh.collider == null || rh.collider.name != name)
			{
				mouseDown = false;
				transform.Find("button_down").gameObject.SetActive(false);
			}
		}
	}

	void OnMouseDown()
	{
		mouseDown = true;
		buttonDown.SetActive(true);
	}

	void OnMouseUpAsButton()
	{
		mouseDown = false;
		buttonDown.SetActive(false);
		if (buttonClick != null) {
			buttonClick (this);
		}
	}
}
