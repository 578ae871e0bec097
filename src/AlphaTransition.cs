using UnityEngine;

/// <summary>
/// A splash screen that fades in over duration seconds through its CanvasGroup and raises
/// onAlphaFinish once fully shown. Hiding fades it out, or cuts it at once, and deactivates it.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class AlphaTransition : MonoBehaviour
{
    public delegate void OnAlphaFinish();

    public float duration = 1f;

    public event OnAlphaFinish onAlphaFinish;

    private CanvasGroup canvasGroup { get { return GetComponent<CanvasGroup>(); } }
    private float targetAlpha;
    private bool fading;

    /// <summary>
    /// Does nothing while already showing or shown, so calling it every frame raises
    /// onAlphaFinish once.
    /// </summary>
    public void Show()
    {
        if (isActiveAndEnabled && targetAlpha == 1f)
        {
            return;
        }
        gameObject.SetActive(true);
        canvasGroup.alpha = 0f;
        targetAlpha = 1f;
        fading = true;
    }

    public void Hide(bool immediate)
    {
        targetAlpha = 0f;
        if (immediate || !isActiveAndEnabled)
        {
            fading = false;
            canvasGroup.alpha = 0f;
            gameObject.SetActive(false);
            return;
        }
        fading = true;
    }

    void Update()
    {
        if (!fading)
        {
            return;
        }
        canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, targetAlpha, Time.deltaTime / duration);
        if (canvasGroup.alpha != targetAlpha)
        {
            return;
        }
        fading = false;
        if (targetAlpha > 0f)
        {
            if (onAlphaFinish != null)
            {
                onAlphaFinish();
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
