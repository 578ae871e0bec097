/*
 * A loading panel with a fill-image progress bar and a label that draws above its siblings
 * whenever it is enabled. The progress setter clamps to 0..1, while Show writes its argument to
 * the fill amount without clamping.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionLoadingPanel : MonoBehaviour
{
    public Image progressBarImage;
    public Text labelText;

    public float progressBarValue
    {
        get
        {
            if (progressBarImage != null)
            {
                return progressBarImage.fillAmount;
            }
            // With no image assigned, progress reads as full (1) and writes are ignored.
            return 1f;
        }
        set
        {
            if (progressBarImage != null)
            {
                progressBarImage.fillAmount = Mathf.Clamp01(value);
            }
        }
    }

    protected virtual void OnEnable()
    {
        // As the last sibling, the panel renders over the other children of its parent.
        transform.SetAsLastSibling();
    }

    public virtual void Show(float progressBarValue = 0f)
    {
        if (progressBarImage != null)
        {
            progressBarImage.fillAmount = progressBarValue;
        }
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
