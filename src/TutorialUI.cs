using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial overlay: an optional text, a mask that blocks the screen, a finger over the control
/// to tap, and a continue button. A tap on the pointed control or on continue runs the step's
/// callback once; the sequence then does the control's work itself.
/// </summary>
public class TutorialUI : MonoBehaviour
{
    public enum TutorialPosition
    {
        UP
    }

    public enum FingerPosition
    {
        Up
    }

    public enum FingerSlideDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    public RectTransform textPanel;
    public Text tutorialText;
    public GameObject mask;
    public Button continueButton;
    public RectTransform finger;
    public Button targetButton;
    public RectTransform highlight;

    private Action callback;

    public void showTutorialUI(string textToShow, Action cb, bool showMask, bool showButton, TutorialPosition position)
    {
        gameObject.SetActive(true);
        callback = cb;
        tutorialText.text = textToShow;
        textPanel.gameObject.SetActive(!string.IsNullOrEmpty(textToShow));
        mask.SetActive(showMask);
        continueButton.gameObject.SetActive(showButton);
        finger.gameObject.SetActive(false);
        targetButton.gameObject.SetActive(false);
        highlight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Points the finger at the target and puts the tap area over it.
    /// </summary>
    public void SetFinger(RectTransform target, FingerPosition position)
    {
        finger.gameObject.SetActive(true);
        finger.position = target.position;
        RectTransform tapArea = targetButton.GetComponent<RectTransform>();
        tapArea.position = target.position;
        tapArea.sizeDelta = target.sizeDelta;
        targetButton.gameObject.SetActive(true);
    }

    public void ShowMask(RectTransform target)
    {
        highlight.gameObject.SetActive(true);
        highlight.position = target.position;
        highlight.sizeDelta = target.sizeDelta;
    }

    public void OnTutorialClicked()
    {
        Action cb = callback;
        callback = null;
        if (cb != null)
        {
            cb();
        }
    }
}
