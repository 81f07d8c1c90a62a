/*
 * Drives the on-screen messages and the full-screen fade through a static instance. Message text
 * is used as a localization key: the bottom sub line is filled only when the language manager has
 * the same key with a .sub suffix. The main line clears itself after five seconds unless autohide
 * is off. A single tracked tween animates the fade overlay's alpha, so starting a new fade cancels
 * the previous one.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIManager : MonoBehaviour
{
    public LocalizedTMpro bottomText;
    public LocalizedTMpro bottomSubText;
    public LocalizedTMpro mainText;
    public CanvasGroup fadeScreen;
    public CanvasGroup aimOverlay;

    public static UIManager instance;

    /// <summary>
    /// The fade currently running, if any; both fade methods kill it before starting.
    /// </summary>
    Tweener fadeTween;

    private void Awake()
    {
        instance = this;
        // The fade overlay and the aim overlay start hidden.
        fadeScreen.alpha = 0;
        ShowHideAimOverlay(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        bottomText.ForceText(string.Empty);
        bottomSubText.ForceText(string.Empty);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowBottomMessage(string text, Color color)
    {
        bottomText.SetDynamicText(text);
        bottomText.SetColor(color);
        // Cleared first, so a sub line from an earlier message does not stay under a message that
        // has none.
        bottomSubText.SetDynamicText(string.Empty);
        if (LanguageManager.Instance.HasKey(text + ".sub"))
        {
            bottomSubText.SetDynamicText(text + ".sub");
            bottomSubText.SetColor(color);
        }
    }

    public void ShowMainMessage(string text, Color color, bool autohide = true)
    {
        mainText.SetDynamicText(text);
        mainText.SetColor(color);
        // Cancels a pending auto-hide, so an earlier timer cannot blank this newer text; this
        // stops every coroutine on the component, and HideMain is the only one started here.
        StopAllCoroutines();
        if(autohide)
        {
            StartCoroutine(HideMain(5));
        }
    }

    IEnumerator HideMain(int time)
    {
        yield return new WaitForSeconds(time);
        mainText.ForceText(string.Empty);
    }

    public void FadeTo(Color color, float duration)
    {
        // An earlier fade still running is stopped, so it cannot overwrite this one's alpha.
        fadeTween?.Kill();
        fadeScreen.GetComponent<Image>().color = color;
        // A fade to a colour always starts from fully transparent, and a zero duration jumps
        // straight to opaque.
        fadeScreen.alpha = 0;

        if (duration == 0)
        {
            fadeScreen.alpha = 1;
        }
        else
        {
            fadeTween = DOTween.To(
                () => fadeScreen.alpha,
                x => fadeScreen.alpha = x,
                1, duration
            );
        }
    }

    public void FadeFrom(Color color, float duration)
    {
        fadeTween?.Kill();
        fadeScreen.GetComponent<Image>().color = color;
        // The reverse fade starts opaque in the given colour and tweens alpha down to 0.
        fadeScreen.alpha = 1;
        fadeTween = DOTween.To(
            () => fadeScreen.alpha,
            x => fadeScreen.alpha = x,
            0, duration
        );
    }

    public void ShowHideAimOverlay(bool show)
    {
        aimOverlay.alpha = show ? 1 : 0;
    }
}
