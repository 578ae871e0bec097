/*
 * Animates a Text's alpha through a timed stage machine. Update calls Fade for the FadeIn, Opaque
 * and FadeOut stages, and each stage moves to the next once its timeout passes. The Show and Hide
 * stages do nothing. timeCache holds the current stage's start time, with zero meaning the stage
 * has not begun, and every public method resets the stage to restart a phase. The alpha that Start
 * reads from the Text is the opaque level the fades aim for.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Text))]
public class MenuTooltip : MonoBehaviour
{
    public enum Stage
    {
        Show,
        FadeIn,
        Opaque,
        FadeOut,
        Hide
    }

    Text text;
    float timeCache = 0;
    float alphaCache;


    public Stage stage = Stage.FadeIn;
    public float opaqueTime = 3.5f;
    public float fadeInTime = 0.5f;
    public float fadeOutTime = 1;

    // Use this for initialization
	void Start ()
    {
        text = GetComponent<Text>();
        alphaCache = text.color.a;
	}
	
	// Update is called once per frame
	void Update ()
    {
        switch (stage)
        {
            case Stage.FadeIn:
                Fade(0, fadeInTime, alphaCache, Stage.Opaque, true);
                break;

            case Stage.Opaque:
                Fade(alphaCache, opaqueTime, alphaCache, Stage.FadeOut, true);
                break;

            case Stage.FadeOut:
                Fade(alphaCache, fadeOutTime, 0f, Stage.Hide, false);
                break;

            case Stage.Show:
                break;

            case Stage.Hide:
                break;

        }



    }

    /// <summary>
    /// The first call in a stage records the start time and snaps alpha to alphaStart. Later calls
    /// lerp by the elapsed fraction, so 0.25 s into a 0.5 s fade-in gives half of alphaCache. After
    /// timeout it advances to nextStage and calls Activate with activeEnd if the active state
    /// differs.
    /// </summary>
    void Fade(float alphaStart, float timeout, float alphaEnd, Stage nextStage, bool activeEnd)
    {
        if(timeCache == 0)
        {
            timeCache = Time.time;
            text.color = ColorHelper.SetAlpha(text.color, alphaStart);
        }
        else
        {
            float elapse = Time.time - timeCache;

            if (elapse < timeout)
            {
                elapse = elapse / timeout;
                var a = Mathf.Lerp(alphaStart, alphaEnd, elapse);
                text.color = ColorHelper.SetAlpha(text.color, a);
            }
            else
            {
                stage = nextStage;
                timeCache = 0f;

                if (this.isActiveAndEnabled != activeEnd)
                {
                    GameObjectHelper.Activate(this, activeEnd);
                }
            }
        }
    }

    public void FadeIn(float timeout)
    {
        stage = Stage.FadeIn;
        timeCache = 0;
        // The timeout overwrites opaqueTime, so it also applies to any later fade-in.
        opaqueTime = timeout;

        if (!this.isActiveAndEnabled)
        {
            GameObjectHelper.Activate(this, true);
        }
    }

    public void Show()
    {
        stage = Stage.Show;
        if (!this.isActiveAndEnabled)
        {
            GameObjectHelper.Activate(this, true);
        }
    }

    public void Hide()
    {
        // Inactive tooltips are left unchanged, since Update would not run to fade them.
        if(this.isActiveAndEnabled)
        {
            stage = Stage.FadeOut;
            timeCache = 0;
        }
    }
}
