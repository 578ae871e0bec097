using UnityEngine;

/// <summary>
/// A splash screen: a Fade that raises onAlphaFinish once fully shown. Hiding fades it out, or
/// cuts it at once, and deactivates it.
/// </summary>
public class AlphaTransition : Fade
{
    public delegate void OnAlphaFinish();

    public event OnAlphaFinish onAlphaFinish;

    public AlphaTransition()
    {
        duration = 1f;
    }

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
        FadeIn(true);
    }

    public void Hide(bool immediate)
    {
        if (immediate || !isActiveAndEnabled)
        {
            targetAlpha = 0f;
            fading = false;
            canvasGroup.alpha = 0f;
            gameObject.SetActive(false);
            return;
        }
        FadeOut();
    }

    protected override void FadedIn()
    {
        if (onAlphaFinish != null)
        {
            onAlphaFinish();
        }
    }
}
