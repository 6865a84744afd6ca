/*
 * Once a second, destroys its object when the point half its localScale.x right of its position
 * has left the main camera's view on the left.
 */
using UnityEngine;
using System.Collections;

public class DeleteOffScreen : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        while (true)
        {
            Vector3 viewportPos = Camera.main.WorldToViewportPoint(new Vector3(transform.position.x + transform.localScale.x / 2, transform.position.y, 0));
            if (viewportPos.x < 0)
            {
                Destroy(gameObject);
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }
}
