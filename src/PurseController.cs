/*
 * Keeps a coin-total label in step with the manager's saved data, moving the shown number one coin
 * at a time toward the stored total instead of jumping. Start fetches the manager and runs Check,
 * which first waits for the data to exist. Check then loops forever and also shifts this element
 * horizontally relative to the shop icon by text length.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PurseController : MonoBehaviour {
	private Manager manager;
	
	public Text totalCoinsText;
	public GameObject shopIcon;
	
	public float offset = 5f;
	public float multiplier = 0.2f;
	
	IEnumerator Check() {
		while(manager.data == null)
			yield return new WaitForEndOfFrame();
		
		int displayedPurseAmount = manager.data.totalCoins;
		
		totalCoinsText.text = manager.data.totalCoins + string.Empty;
		
		while(true) {	
			if(displayedPurseAmount != manager.data.totalCoins) {
				if (displayedPurseAmount < manager.data.totalCoins) {
					displayedPurseAmount++;
				}
				else {
					displayedPurseAmount--;
				}
				totalCoinsText.text = displayedPurseAmount + string.Empty;
				int amountToGo = Mathf.Abs (displayedPurseAmount - manager.data.totalCoins);
				
				// While steps remain, amountToGo is at least 1, so the wait is zero; for example,
				// 3 left gives 0.05 - 0.15, clamped to 0. It becomes 0.05 seconds only after the
				// last step.
				yield return new WaitForSeconds(Mathf.Max(0.05f - Mathf.Max(amountToGo * 0.05f, 0f), 0f));
			}
			

			RectTransform rectTransform = this.transform.GetComponent<RectTransform>();
			Vector3 pos = rectTransform.anchoredPosition;
			// Longer text moves the label left: with offset 5 and multiplier 0.2, a four-digit
			// total sits 4.2 units right of the icon.
			pos.x = shopIcon.GetComponent<RectTransform>().anchoredPosition.x + offset - totalCoinsText.text.Length * multiplier;
			rectTransform.anchoredPosition = pos;
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	// Use this for initialization
	void Start () {
		manager = Singleton<Manager>.Instance;
		StartCoroutine(Check());
	}
	
}
