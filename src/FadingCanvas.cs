/*
 * Runs one alpha fade at a time on a full-screen image. A new fade stops the running one and
 * restarts from its own fixed start alpha, not the current alpha, so an interrupted fade can jump.
 * IsFading is true while a fade runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen colour fade: FadeOut covers the screen, FadeIn uncovers it.
/// </summary>
public class FadingCanvas : SceneSingletonRequireExisting<FadingCanvas>
{
    public enum FadeStyle
    {
        EaseIn,
        EaseOut
    }

    public Image fadeImage;

    public bool IsFading { get; private set; }

    public void FadeOut(Color color, float duration, FadeStyle style)
    {
        StartFade(color, 0f, 1f, duration, style);
    }

    public void FadeIn(Color color, float duration, FadeStyle style)
    {
        StartFade(color, 1f, 0f, duration, style);
    }

    private void StartFade(Color color, float from, float to, float duration, FadeStyle style)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(color, from, to, duration, style));
    }

    private IEnumerator Fade(Color color, float from, float to, float duration, FadeStyle style)
    {
        IsFading = true;
        fadeImage.gameObject.SetActive(true);
        float t = 0f;
        while (t < 1f)
        {
            // A duration of 0 or less reaches the end in one frame. A duration of 0.5 s at 60 fps
            // adds about 0.033 per frame, so about 30 frames. With EaseIn, t = 0.5 gives an alpha
            // share of 0.25.
            t = duration > 0f ? Mathf.Min(1f, t + Time.deltaTime / duration) : 1f;
            // EaseIn starts slowly, EaseOut ends slowly.
            float eased = style == FadeStyle.EaseIn ? t * t : 1f - (1f - t) * (1f - t);
            color.a = Mathf.Lerp(from, to, eased);
            fadeImage.color = color;
            yield return null;
        }
        // A finished fade-in leaves nothing on screen to block input.
        fadeImage.gameObject.SetActive(to > 0f);
        IsFading = false;
    }
}
