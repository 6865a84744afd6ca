/*
 * Holds one store product slot's image and price text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductPlace : MonoBehaviour {
	public Image productImage;
	public Text price;
}
