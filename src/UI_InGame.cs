/*
 * Updates health, combo, pause button and pause panel. The card and hourglass shows pause the game
 * through IngameController, wait showTime seconds, unpause and then run the caller's callback. A
 * notice stores one callback, which runs once when OK is pressed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-level HUD: health, combo, the pause button and panel, the card and hourglass shows that
/// pause the game for a moment, and a notice with one OK button.
/// </summary>
public class UI_InGame : SceneSingleton<UI_InGame>
{
    public Text bloodText;
    public GameObject comboPanel;
    public Button pauseButton;
    public GameObject pausePanel;

    [Header("Shows")]
    public float showTime = 1.5f;
    public GameObject cardPanel;
    public Text cardText;
    public GameObject playerHourglass;
    public GameObject bossHourglass;

    [Header("Notice")]
    public GameObject noticePanel;
    public Text noticeText;

    protected Action noticeClosed;

    public void SetWeldarixBlood(int health)
    {
        bloodText.text = health.ToString();
    }

    public void SetComboUI(bool show)
    {
        comboPanel.SetActive(show);
    }

    public void SetPauseButtonInteractable(bool interactable)
    {
        pauseButton.interactable = interactable;
    }

    public void PauseClicked()
    {
        SceneSingletonRequireExisting<IngameController>.Instance.SetPaused(true);
        pausePanel.SetActive(true);
    }

    public void ResumeClicked()
    {
        // Resume hides the panel and then unpauses, the reverse of the order PauseClicked uses.
        pausePanel.SetActive(false);
        SceneSingletonRequireExisting<IngameController>.Instance.SetPaused(false);
    }

    /// <summary>
    /// Shows the booster's card with the game paused, then runs done.
    /// </summary>
    public void ShowCardPaused(string boosterId, Action done)
    {
        CardDefinition card = GameDatas.cards.GetCardDefinition(boosterId);
        cardText.text = card != null ? Translatable.GetTranslation(card.Name) : boosterId;
        StartCoroutine(ShowPaused(cardPanel, done));
    }

    public void ShowHourglassPaused(bool isPlayer, string boosterId, Action done)
    {
        StartCoroutine(ShowPaused(isPlayer ? playerHourglass : bossHourglass, done));
    }

    protected IEnumerator ShowPaused(GameObject panel, Action done)
    {
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        panel.SetActive(true);
        ingame.SetPaused(true);
        // A realtime wait counts unscaled time, so it lasts showTime seconds whatever
        // Time.timeScale is.
        yield return new WaitForSecondsRealtime(showTime);
        ingame.SetPaused(false);
        panel.SetActive(false);
        // The callback runs only after the game is unpaused and the panel is hidden.
        done();
    }

    public void ShowOffLine()
    {
        ShowNotice("UI.Prompt.OffLine", null);
    }

    public void ShowWatchAdFailed(Action closed)
    {
        ShowNotice("UI.Prompt.WatchADsFailed", closed);
    }

    protected void ShowNotice(string key, Action closed)
    {
        noticeText.text = Translatable.GetTranslation(key);
        // A second notice replaces the first one's callback, which then never runs.
        noticeClosed = closed;
        noticePanel.SetActive(true);
    }

    public void NoticeOkClicked()
    {
        noticePanel.SetActive(false);
        // The callback is cleared before it runs, so it can open a new notice safely.
        Action closed = noticeClosed;
        noticeClosed = null;
        if (closed != null)
        {
            closed();
        }
    }
}
