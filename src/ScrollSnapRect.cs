using System.Collections;
using UnityEngine;

/// <summary>
/// The level pages, one a package, side by side in container. PackCompLerp eases them from the page
/// shown to the next package's page.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
    public RectTransform container;
    public float pageWidth = 1080;
    public int pageCount = 4;
    public int startingPage;

    void Start()
    {
        container.anchoredPosition = new Vector2(-startingPage * pageWidth, container.anchoredPosition.y);
    }

    public void PackCompLerp()
    {
        int page = Mathf.RoundToInt(-container.anchoredPosition.x / pageWidth);
        if (page < pageCount - 1)
        {
            StopAllCoroutines();
            StartCoroutine(LerpTo(-(page + 1) * pageWidth));
        }
    }

    IEnumerator LerpTo(float x)
    {
        // Closes 20% of the distance each frame, then snaps to the page.
        while (Mathf.Abs(container.anchoredPosition.x - x) > 1)
        {
            container.anchoredPosition = new Vector2(container.anchoredPosition.x + (x - container.anchoredPosition.x) * 0.2f, container.anchoredPosition.y);
            yield return null;
        }
        container.anchoredPosition = new Vector2(x, container.anchoredPosition.y);
    }
}
