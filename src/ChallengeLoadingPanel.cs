/*
 * Loading overlay built on a Fade component, with an optional fill image that serves as the
 * progress bar. Show and Hide start a fade and register a one-shot listener that runs the caller's
 * callback when the fade finishes and then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLoadingPanel : MonoBehaviour
{
    public Image   progressBarImage;

    public Fade    fade;

    public float progressBarValue {
        // Without an image, reads report 1 and writes are ignored; written values are clamped to
        // 0..1.
        get { return progressBarImage != null ? progressBarImage.fillAmount : 1f; }
        set { if(progressBarImage != null) progressBarImage.fillAmount = Mathf.Clamp01(value); }
    }

    void OnEnable()
    {
        // Moving to last sibling on enable draws the panel above its siblings under the same
        // parent.
        transform.SetAsLastSibling();
    }

    public void Show(System.Action onFinishedFadeInCallback, float progress)
    {
        // The bar starts at 0, and the given progress is applied only when a callback is passed,
        // after fade-in completes.
        progressBarValue = 0f;
        if(onFinishedFadeInCallback != null) {
            UnityEngine.Events.UnityAction callback = null;
            callback        = delegate{
                progressBarValue = progress;
                
                onFinishedFadeInCallback();

                // Removing the listener stops later fades on the same Fade from running this
                // callback again.
                fade.onFinishedFadeIn.RemoveListener(callback);
            };
            fade.onFinishedFadeIn.AddListener(callback);
        }
        fade.FadeIn(false);
    }

    public void Hide(System.Action onFinishedFadeOutCallback)
    {
        if(onFinishedFadeOutCallback != null) {
            UnityEngine.Events.UnityAction callback = null;
            callback        = delegate{
                onFinishedFadeOutCallback();

                fade.onFinishedFadeOut.RemoveListener(callback);
            };
            fade.onFinishedFadeOut.AddListener(callback);
        }
        fade.FadeOut();
    }

    public void Close()
    {
        GameObjectHelper.Activate(this, false);
    }
}
