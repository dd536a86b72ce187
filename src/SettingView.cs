/*
 * Drives the settings screen. OnEnable copies the saved sound and push flags into local fields,
 * and Refresh and RefreshButtons draw the profile and toggle sprites from the game controller and
 * those fields. The sound and push handlers flip a field, pass the change on, and redraw. Most
 * other handlers open another view or log an analytics event. The screen switches between a main
 * page (commonObj plus the title), an about panel and a language list by toggling those objects.
 * In the language list, item positions 0 to 11 stand for language codes: GetNowLanguageIndex maps
 * the active code to a position, and OnClickFontSelectBtn maps a position back to a code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingView : MonoBehaviour
{
	public Translatable titleText;
	public Translatable nameText;
	public Translatable idText;
	public GameObject aboutPanel;
	public GameObject WechatBindText;
	public GameObject WechatBindedText;
	public Image playerAvatarImage;
	
	public Image soundImage;
	public Image pushImage;
	public Sprite soundEnabledSprite;
	public Sprite soundDisabledSprite;
	public Sprite pushEnabledSprite;
	public Sprite pushDisableSPrite;
	
	public Button FacebookBindButton;
	public Button WechatBindButton;
	public Button DXAbountButton;

    public GameObject[] objectsToHideInCN;
    public GameObject[] objectsToShowInCN;
	
	public GameObject commonObj;
	public GridLayoutGroup FontSetList;
	/// <summary>
	/// Position of the selected item in FontSetList. SetFont sets it from the active language, and
	/// OnClickFontSelectBtn moves it to the clicked item.
	/// </summary>
	private int NowFontType;
	
	/// <summary>
	/// Local copies of the toggle states, read in OnEnable and flipped by the click handlers.
	/// RefreshButtons draws the sprites only from these, not from the controller.
	/// </summary>
	private bool pushEnabled;
	private bool soundEnabled;
    private bool wechatNotBinded;

    private void Start ()
	{
        // These lists are applied once per object lifetime with no condition, so every listed
        // object is hidden or shown on each run.
        foreach (var obj in this.objectsToHideInCN)
            obj.SetActive(false);

        foreach (var obj in this.objectsToShowInCN)
            obj.SetActive(true);

        // The ID label is written only here, once, while the name and avatar are redrawn by
        // Refresh on each enable.
        this.idText.SetText("ID:  " + Singleton<GameController>.Instance.UserID, false);
    }

	/// <summary>
	/// Redraws the name and avatar from the game controller and returns to the main page, closing
	/// the language list and about panel if either was left open.
	/// </summary>
	public void Refresh()
	{
		this.nameText.SetText(Singleton<GameController>.Instance.UserName, false);
		
		this.playerAvatarImage.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetUserAvatarPhoto(Singleton<GameController>.Instance.UserAvatar);
		
		this.commonObj.SetActive(true);
		this.titleText.gameObject.SetActive(true);
		this.FontSetList.gameObject.SetActive(false);
		this.aboutPanel.gameObject.SetActive(false);
	}
	
	private void OnEnable()
	{
		// Sound state is read from MusicEnable alone. OnSoundClicked keeps SFXEnable and
		// MusicEnable equal, so this reflects the single toggle.
		this.soundEnabled = Singleton<GameController>.Instance.MusicEnable;
		this.pushEnabled = Singleton<GameController>.Instance.systemNotification.IsEnabledInGame;
		
		this.Refresh();
		this.RefreshButtons();
		
		// Reports entering the settings screen to the custom sequence manager each time the view
		// is enabled, not only the first time.
		Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred(CustomSequenceManager.CustomSequenceEvent.TE_IntoSetting.ToString());
	}
	
	public void RefreshButtons()
	{
		// Call this after any change to soundEnabled or pushEnabled; it reads only those fields.
		this.soundImage.sprite = this.soundEnabled ? this.soundEnabledSprite : this.soundDisabledSprite;
		this.pushImage.sprite = this.pushEnabled ? this.pushEnabledSprite : this.pushDisableSPrite;
	}
	
	public void OnHeadPhotoClicked()
	{
		SceneSingleton<UIManage>.Instance.OpenPlayerIconView();
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_player_avatar.ToString(), false);
	}
	
	public void OnSoundClicked ()
	{
		// One toggle drives both sound effects and music. The new value is written to the
		// controller and to two preference keys as "Y" or "N", and the menu sound manager is muted
		// when it is off.
		this.soundEnabled = !this.soundEnabled;
		
		Singleton<GameController>.Instance.SFXEnable = this.soundEnabled;
		Singleton<GameController>.Instance.MusicEnable = this.soundEnabled;
		
		BoomPrefs.SetString("SFXEnable", this.soundEnabled ? "Y" : "N" );
		BoomPrefs.SetString("BGMEnable", this.soundEnabled ? "Y" : "N" );
		
		SoundManager<MenuSoundManager>.instance.SetMute(!this.soundEnabled);
		
		this.RefreshButtons();
		
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_sound.ToString(), false);
	}
	
	public void OnPushClicked ()
	{
		// Turning on requests remote notifications only, while turning off disables all
		// notifications.
		this.pushEnabled = !this.pushEnabled;

		if (this.pushEnabled)
			Singleton<GameController>.Instance.systemNotification.EnableRemoteNotifications();
		else
			Singleton<GameController>.Instance.systemNotification.DisableAllNotifications();
			
		this.RefreshButtons();
		
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_push.ToString(), false);
	}

	public void OnFacebookBindClicked()
	{
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_facebook.ToString(), false);
	}

    private void BindCallback(bool success)
    {
        this.RefreshButtons();
    }
	
	public void OnWechatBindClicked()
	{
		
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_wechat.ToString(), false);
	}
	
	public void OnRenameClicked()
	{
		SceneSingleton<UIManage>.Instance.OpenRenameView();
		
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_rename.ToString(), false);
	}
	
	public void OnCdkeyClicked()
	{
		SceneSingleton<UIManage>.Instance.OpenCdkeyPanel();
		
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_cdkey.ToString(), false);
	}
	
	/// <summary>
	/// Swaps to the about panel by hiding commonObj and the title; OnCloseAboutClicked reverses
	/// exactly these three objects.
	/// </summary>
	public void OnAboutClicked()
	{
		this.commonObj.SetActive(false);
		this.aboutPanel.SetActive(true);
		this.titleText.gameObject.SetActive(false);
		
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_creater.ToString(), false);
	}
	
	public void OnCloseAboutClicked()
	{
		this.commonObj.SetActive(true);
		this.aboutPanel.SetActive(false);
		this.titleText.gameObject.SetActive(true);
	}
	
	public void OnSetSecretClicked()
	{
		SceneSingleton<UIManage>.Instance.OpenSetSecretView();
		SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent(GACustomEvents.CustomEventsType.setting_secret.ToString(), false);
	}
	
	public void OnCloseClicked()
	{
		SceneSingleton<UIManage>.Instance.HideSettingView();
		
	}
	
	/// <summary>
	/// Opens the language list. It hides the main page, selects the item whose position matches the
	/// active language, deselects the rest, then shows the list. For example, with "fr" active,
	/// GetNowLanguageIndex gives 3, so the fourth item is selected.
	/// </summary>
	public void SetFont()
	{
		commonObj.SetActive(false);
		// Counts items in child order, the same order OnClickFontSelectBtn indexes into.
		int index = 0;
		int fontType = GetNowLanguageIndex();
		NowFontType = fontType;
		// The list is still hidden here, so its items are taken with the inactive ones.
		foreach (UI_FontSetItem item in FontSetList.GetComponentsInChildren<UI_FontSetItem>(true))
			{
				if(index == fontType)
				{
					item.SetSelect(true);
				}
				else
				{
					item.SetSelect(false);
				}
				index++;
			}
		FontSetList.gameObject.SetActive(true);
	}
	
	public void Share()
	{
		string message = Translatable.GetTranslation("FB.Share.description", false);
		// Stores today's date from the time manager, as a string, under the "ShareState" key.
		BoomPrefs.SetString("ShareState", Singleton<TimeManager>.Instance.GetCurrentTime().Date.ToString());
	}
	
	public void OnClickFontSelectBtn(int index)
	{
		// Without the include-inactive flag only active items are returned. This position matches
		// SetFont's numbering only while the list and all its items are active, and an index past
		// the item count throws.
		UI_FontSetItem fontsetclicked = FontSetList.GetComponentsInChildren<UI_FontSetItem>()[index];
		// Clicking the item that is already selected returns early, so no language change or sync
		// follows.
		if(fontsetclicked.isSelect)
		{
			return;
		}
		// NowFontType is the active language's item, set by SetFont and here.
		FontSetList.GetComponentsInChildren<UI_FontSetItem>()[NowFontType].SetSelect(false);
		fontsetclicked.SetSelect(true);
		NowFontType = index;
		
		// Positions 0 to 11 map to codes in the same order as GetNowLanguageIndex. Any other index
		// moves the selection but sets no language.
		switch(index)
		{
			case 0:
			{
				FontManage.SetLanguage("zh-CHS");
				break;
			}
			case 1:
			{
				FontManage.SetLanguage("zh-CHT");
				break;
			}
			case 2:
			{
				FontManage.SetLanguage("en");
				break;
			}
			case 3:
			{
				FontManage.SetLanguage("fr");
				break;
			}
			case 4:
			{
				FontManage.SetLanguage("de");
				break;
			}
			case 5:
			{
				FontManage.SetLanguage("it");
				break;
			}
			case 6:
			{
                FontManage.SetLanguage("ja");
				break;
			}
			case 7:
			{
				FontManage.SetLanguage("ko");
				break;
			}
            case 8:
            {
                FontManage.SetLanguage("ru");
                break;
            }
            case 9:
		    {
			    FontManage.SetLanguage("es");
			    break;
		    }
		    case 10:
		    {
			    FontManage.SetLanguage("pt");
			    break;
		    }
		    case 11:
		    {
			    FontManage.SetLanguage("tr");
			    break;
		    }
		}
		// Runs for every index that gets past the early return, including one with no case,
		// flagging the client as out of sync.
		Singleton<GameController>.Instance.ClientIsOutOfSync(true, false);
	}
	
	/// <summary>
	/// Reverse of the switch in OnClickFontSelectBtn. An active language not in the list falls
	/// through to 0, the same position as "zh-CHS", so SetFont would select the first item.
	/// </summary>
	public int GetNowLanguageIndex()
	{
        string fontType = FontManage.ActiveLanguage;
		int index = 0;

        switch(fontType)
		{
            case "zh-CHS":
            {
                index = 0;
                break;
            }
            case "zh-CHT":
			{
				index = 1;
				break;
			}
            case "en":
			{
				index = 2;
				break;
			}
            case "fr":
			{
                index = 3;
				break;
			}
            case "de":
			{
                index = 4;
				break;
			}
            case "it":
			{
				index = 5;
				break;
			}
            case "ja":
			{
				index = 6;
				break;
			}
            case "ko":
			{
				index = 7;
				break;
			}
            case "ru":
            {
                index = 8;
                break;
            }
            case "es":
			{
                index = 9;
				break;
			}
            case "pt":
            {
                index = 10;
                break;
            }
            case "tr":
            {
                index = 11;
                break;
            }

		}	
        return index;	
	}
	
	public void OnClickCommentBtn()
	{
		// Asks the SDK for a review first. If the task manager returns an unfinished comment task,
		// its progress is then advanced; with no such task, only the review request happens.
		VKSDK.Instance.RequestReview();

		Task CommentTakTask = Singleton<GameState>.Instance.TaskManager.HaceCommentTask();
		if (CommentTakTask != null && !CommentTakTask.IsCompleted)
		{
			Singleton<GameState>.Instance.TaskManager.UpdateProgress(CommentTakTask, null);
		}
	}
}
