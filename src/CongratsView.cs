/*
 * Two seconds after being enabled, hides the listed objects, shows the canvas group and fades its
 * alpha in over five frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CongratsView : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private List<GameObject> objects;

    private void OnEnable()
    {
        StartCoroutine(ShowCongrats());
    }

    private IEnumerator ShowCongrats()
    {
        yield return new WaitForSeconds(2f);

        foreach (var obj in objects)
        {
            obj.SetActive(false);
        }

        canvasGroup.gameObject.SetActive(true);

        canvasGroup.alpha = 0;

        for (int i = 0; i < 5; i++)
        {
            canvasGroup.alpha += 0.2f;

            // Alpha goes 0.2, 0.4, 0.6, so the objects reappear on the third frame; clearing the
            // list means later enables never toggle them again.
            if (canvasGroup.alpha > 0.5f)
            {
                foreach (var obj in objects)
                {
                    obj.SetActive(true);
                }

                objects.Clear();
            }

            yield return null;
        }
    }
}
