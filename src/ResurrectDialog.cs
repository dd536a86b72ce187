/*
 * Runs the revive offer shown when a run ends. Show stores the accept and decline callbacks and
 * the revive price, then ResetResurrectTimerAndUI resets the timer fields and Setup fills in the
 * gem balance, the price, a hint for the current mode and an optional reward-ad panel. The player
 * leaves by one of three paths: the resurrect button calls onAccept(false), a successful ad calls
 * onAccept(true), and Close or the back button plays an ad and then calls onDecline. Each exit
 * goes through SimpleClose, which removes the back-button action that OnEnable registered and
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResurrectDialog : MonoBehaviour
{
    /// <summary>
    /// Raised at the start of every OnEnable, so subscribers hear of each activation, including
    /// reactivation after a failed ad.
    /// </summary>
    public event Action OnDialogVisibleListeners;

    /// <summary>
    /// Seconds copied into currentTime by each ResetResurrectTimerAndUI call.
    /// </summary>
    public float resurrectTimer = 5.0f;

    /// <summary>
    /// Set by Show. The resurrect button passes false and both ad paths pass true.
    /// </summary>
    protected System.Action<bool> onAccept;
    protected System.Action onDecline;

    protected float lastTime = -1;
    protected float currentTime;
    protected int countdown;
    private int num = 4;
    private bool watchingAd;

    /// <summary>
    /// Unity calls this each time the object becomes active, so GiveUp is registered as the
    /// back-button action on every show. SimpleClose removes that registration again.
    /// </summary>
    private void OnEnable()
    {
        if (OnDialogVisibleListeners != null)
        {
            OnDialogVisibleListeners();
        }
        SceneSingleton<BackButtonManager>.Instance.SetBackButtonAction(GiveUp, -1);
    }

    /// <summary>
    /// Set by Show and displayed by Setup, so Show has to run before the dialog is filled.
    /// </summary>
    protected NonIapPurchaseData costToRevive;

    /// <summary>
    /// Must be called before the player can press anything, because every exit path invokes
    /// onAccept or onDecline as stored here.
    /// </summary>
    public void Show(Action<bool> accept, Action decline, NonIapPurchaseData cost)
    {
        onAccept = accept;
        onDecline = decline;
        costToRevive = cost;

        ResetResurrectTimerAndUI();
    }

    public Translatable cost;
    public Translatable have;
    /// <summary>
    /// Fills the visible fields from current game state. The forceHideAdvertisement flag only
    /// reaches checkRewardState, and the one call shown passes nothing.
    /// </summary>
    private void Setup(bool forceHideAdvertisement = false)
    {
        long gemBalance = Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.GEMS);
        // N0 adds group separators and no decimals, so a balance of 12345 shows as 12,345 under an
        // English culture.
        var haveStr = string.Format("{0:N0}", gemBalance);
        have.SetText(haveStr);
        cost.SetText(costToRevive.cost.ToString());

        watchvediobutton.gameObject.SetActive(false);

        // Only Mission and Classic modes touch missionPanel. In any other mode it keeps its
        // earlier state.
        if (GameController.CurrentGameMode == GameController.GameMode.Mission)
        {
            missionPanel.SetActive(true);
            SetMissionInfo();
        }
        else if (GameController.CurrentGameMode == GameController.GameMode.Classic)
        {
            int score = (int)SceneSingletonRequireExisting<IngameController>.Instance.Score;
            int playerScore = Singleton<GameState>.Instance.classicHandler.userRankEntry.score;
            // The hint appears only when the current run is below the stored rank score. For
            // example, a run at 800 against a stored 1000 puts 200 in the colored tag. A tie or a
            // higher score hides the panel.
            if (score < playerScore)
            {
                infoText.text = Translatable.GetTranslationWithParameter("UI.InGame.ResurrectDialog.EndlessHint", "<color=#ff8a00ff>" + (playerScore - score) + "</color>");
                missionPanel.SetActive(true);
            }
            else
            {
                missionPanel.SetActive(false);
            }
        }

        checkRewardState(forceHideAdvertisement);
    }


    /// <summary>
    /// SimpleClose runs before the callback, so the back action is already removed and the object
    /// is inactive when the caller continues.
    /// </summary>
    public void ResurrectButtonClicked()
    {
        SimpleClose();
        onAccept(false);
    }

    public RectTransform needle;

    public Image numImage;
    public Sprite[] numSprite;
    public Sprite[] watchvediobuttonSprite;
    public UI_InGame ingame;
    private float tempnum;
    public Button revivebutton;
    public Button watchvediobutton;
    public GameObject[] childStars;


    /// <summary>
    /// Puts the real-time stamp, timer and counters back to their starting values and rebuilds the
    /// UI through Setup. It is called from Show and again from each ad callback, so the balance and
    /// reward panel are refreshed after an ad.
    /// </summary>
    public void ResetResurrectTimerAndUI()
    {
        lastTime = Time.realtimeSinceStartup;
        tempnum = 0;
        currentTime = resurrectTimer;
        countdown = 0;
        watchingAd = false;

        Setup();
    }


    /// <summary>
    /// Hands control to the rewarded-ad handler. The dialog stays open until WatchAdCallback runs.
    /// </summary>
    public void OnWatchAdClicked()
    {
        watchingAd = true;
        Singleton<GameController>.Instance.ADHandler.ShowRewardedAd(WatchAdCallback);

    }

    /// <summary>
    /// Resets the UI in both outcomes. On success the dialog closes and onAccept(true) runs. On
    /// failure a notice is shown, with CloseWatchADsErrorDialog as its close action.
    /// </summary>
    private void WatchAdCallback(bool adWatched)
    {
        ResetResurrectTimerAndUI();
        if (adWatched)
        {
            SimpleClose();
            onAccept(true);
        }
        else
        {
            SceneSingleton<UI_InGame>.Instance.ShowWatchAdFailed(CloseWatchADsErrorDialog);
        }
    }

    /// <summary>
    /// Reactivating an inactive object runs OnEnable again, which refires the visible event and
    /// re-registers the back action.
    /// </summary>
    private void CloseWatchADsErrorDialog()
    {
        ResetResurrectTimerAndUI();
        gameObject.SetActive(true);
    }


    [Header("mission")]
    public Text infoText;
    public GameObject missionPanel;


    /// <summary>
    /// The dialog closes and onDecline runs only inside the ad callback, whatever flag it reports,
    /// so declining waits on the ad manager calling back.
    /// </summary>
    public void Close()
    {
        Singleton<AdvertisementManager>.Instance.PlayAd(AdId.noResurrect, (flag, rewards) =>
        {
            SimpleClose();
            onDecline();
        });
    }

    public void GiveUp()
    {
        Close();
    }
    /// <summary>
    /// This is the shared exit. It unregisters GiveUp before deactivating, so a later back press no
    /// longer reaches this dialog.
    /// </summary>
    private void SimpleClose()
    {
        SceneSingleton<BackButtonManager>.Instance.RemoveBackButtonAction(GiveUp);
        gameObject.SetActive(false);

        countdown = 1;
    }

    /// <summary>
    /// countdown acts as a nesting counter: each pause adds one and each resume subtracts one, so
    /// two pauses need two resumes to return to the earlier value. On resume, lastTime restarts at
    /// the current real time.
    /// </summary>
    public void SetPause(bool pause)
    {
        countdown += pause ? 1 : -1;
        if (!pause)
        {
            lastTime = Time.realtimeSinceStartup;
        }
    }
    public GameObject rewardAdPanel;
    public Text rewardsText;

    private void OnApplicationPause(bool didPause)
    {
        SetPause(didPause);
    }

    /// <summary>
    /// Losing focus counts as a pause and regaining it as a resume, so focus and pause events feed
    /// the same counter.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        OnApplicationPause(!focus);
    }

    private void checkRewardState(bool forceHideAdvertisement)
    {
        var rewardAd = Singleton<AdvertisementManager>.Instance.advertisements.GetRewardAd(AdId.resurrect);
        // The panel shows only when all three hold: it is not forced hidden, the ad manager can
        // play the resurrect reward ad, and ad rewards are active in game state.
        bool showRewardAd = !forceHideAdvertisement
            && Singleton<AdvertisementManager>.Instance.CanPlay(rewardAd) && Singleton<GameState>.Instance.isAdRewardActive;
        rewardAdPanel.SetActive(showRewardAd);
        // When the panel is hidden, rewardsText keeps whatever text it had.
        if (!showRewardAd)
        {
            return;
        }

        // The header key depends only on whether the resurrect ad's type is exactly
        // interstitial_click.
        bool hasShopItem = "interstitial_click".Equals(AdvertisementHandler.Instance.getAdType(AdId.resurrect));
        string rewardsDes = Translatable.GetTranslation(hasShopItem ? "Advertisement.shop.tip" : "Advertisement.Watch.Reward");
        foreach (var reward in rewardAd.rewards)
        {
            // Each reward goes on its own line. A reward that getDescString cannot describe still
            // adds an empty line.
            rewardsDes += "\r\n";
            rewardsDes += getDescString(reward);
        }

        rewardsText.text = rewardsDes;
    }

    /// <summary>
    /// Turns one reward into rich text: an inline quad sprite tag sized 44 followed by the amount.
    /// For example, a COINS reward of 50 becomes the coin tag followed by x50. Cards also show
    /// their translated name and pick the icon by rarity.
    /// </summary>
    private string getDescString(ResourceContent content)
    {
        if (content.type == ResourceType.GEMS)
        {
            return string.Format("<quad name=Gem size=44 width=1 offsetX=0 offsetY=-2 />x{0}", content.amount);
        }
        else if (content.type == ResourceType.COINS)
        {
            return string.Format("<quad name=Coin size=44 width=1 offsetX=0 offsetY=-2 />x{0}", content.amount);
        }
        else if (content.type == ResourceType.HEARTS)
        {
            return string.Format("<quad name=Strength size=44 width=1 offsetX=0 offsetY=-2 />x{0}", content.amount);
        }
        else if (content.type == ResourceType.POINTS)
        {
            return string.Format("<quad name=baoshi size=44 width=1 offsetX=0 offsetY=-2 />x{0}", content.amount);
        }
        else if (content.type == ResourceType.CARDS)
        {
            // An unknown card id, or a card type outside the three listed, falls through to the
            // empty string.
            var cardDefinition = GameDatas.cards.GetCardDefinition(content.id);
            if (cardDefinition != null)
            {
                string cardName = Translatable.GetTranslation(cardDefinition.Name);
                switch (cardDefinition.Type)
                {
                    case CardDefinition.CardType.Common:
                        return string.Format("<quad name=Icon_baika size=44 width=1 offsetX=0 offsetY=-2 />{0}x{1} ", cardName, content.amount);
                    case CardDefinition.CardType.Rare:
                        return string.Format("<quad name=Icon_huangka size=44 width=1 offsetX=0 offsetY=-2 />{0}x{1} ", cardName, content.amount);
                    case CardDefinition.CardType.Epic:
                        return string.Format("<quad name=Icon_zika size=44 width=1 offsetX=0 offsetY=-2 />{0}x{1} ", cardName, content.amount);
                }
            }
        }
        else if (content.type == ResourceType.REVIVE)
        {
            return string.Format("复活{0}次", content.amount);
        }

        return String.Empty;

    }

    /// <summary>
    /// The UI is reset whatever the outcome. Only success closes the dialog and calls
    /// onAccept(true), so a failed ad leaves the dialog open with fresh values.
    /// </summary>
    public void OnRewardADClicked()
    {
        Singleton<AdvertisementManager>.Instance.PlayAd(AdId.resurrect, (success, rewards) =>
        {
            ResetResurrectTimerAndUI();
            if (success)
            {
                SimpleClose();
                onAccept(true);
            }

        });
    }

    private void SetMissionInfo()
    {
        int part = Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission.GetCompletedMissionPart();
        // At part 3 or above nothing is written, and infoText keeps its previous text.
        if (part >= 3)
            return;
        int completedCount = Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission.CompletedCount[part];
        int currentCount = Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission.CurrentCount;

        // The number shown is the target for the current part minus the current count. A target of
        // 50 with 42 done shows 8.
        string numString = "<color=#ff8a00ff>" + (completedCount - currentCount).ToString() + "</color>";

        string missionInfoKey = Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission.LocalizationId + ".More";
        string missionInfo = Translatable.GetTranslationWithParameter(missionInfoKey, numString);
        string deadText = Translatable.GetTranslation("UI.Dead.MissionInfo");

        // The star width follows the part: part 0 gives 1 and part 2 gives 3.
        var targetstarcount = Math.Min(part + 1, 3);
        // Korean and Japanese put the star tag between the mission line and the dead text. Every
        // other language puts it after both.
        switch (FontManage.ActiveLanguage)
        {
            case "ko":
            case "ja":
                infoText.text = missionInfo + "<quad name=xing_on size=27 width=" + targetstarcount + " offsetX=0 offsetY=-1 />" + deadText;
                break;
            default:
                infoText.text = missionInfo + deadText + "<quad name=xing_on size=27 width=" + targetstarcount + " offsetX=0 offsetY=-1 />";
                break;
        }


    }

}
