using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fades a panel in or out over duration seconds through its CanvasGroup, then raises
/// onFinishedFadeIn or onFinishedFadeOut. Fading in shows the panel; a finished fade out hides it.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Fade : MonoBehaviour
{
    public float duration = 0.5f;

    public UnityEvent onFinishedFadeIn = new UnityEvent();
    public UnityEvent onFinishedFadeOut = new UnityEvent();

    protected CanvasGroup canvasGroup { get { return GetComponent<CanvasGroup>(); } }
    protected float targetAlpha;
    protected bool fading;

    public void FadeIn()
    {
        FadeIn(true);
    }

    /// <summary>
    /// fromTransparent starts the fade at alpha 0; otherwise it goes on from the current alpha, so
    /// a panel caught fading out comes back without a flash.
    /// </summary>
    public void FadeIn(bool fromTransparent)
    {
        gameObject.SetActive(true);
        if (fromTransparent)
        {
            canvasGroup.alpha = 0f;
        }
        targetAlpha = 1f;
        fading = true;
    }

    /// <summary>
    /// A hidden panel is already faded out: the event is raised at once.
    /// </summary>
    public void FadeOut()
    {
        if (!isActiveAndEnabled)
        {
            fading = false;
            onFinishedFadeOut.Invoke();
            return;
        }
        targetAlpha = 0f;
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
            FadedIn();
        }
        else
        {
            gameObject.SetActive(false);
            onFinishedFadeOut.Invoke();
        }
    }

    protected virtual void FadedIn()
    {
        onFinishedFadeIn.Invoke();
    }
}
