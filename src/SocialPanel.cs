/*
 * Asks the player what to do when a social login brings a new account token. ShowSocialBindConfirm
 * stores the token and provider and opens the confirm panel; it must run first, since both choices
 * read those fields. Updating lets the provider override the binding. Reloading makes the new
 * token both current and saved, then marks the client out of sync with both flags set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class SocialPanel : SceneSingletonRequireExisting<SocialPanel>
{
    [SerializeField]
    private GameObject bindConfirmPanel;

    [SerializeField]
    private GameObject ScreenSharePanel;

    [SerializeField]
    private Image screenShotImage;

    string newAccessToken;
    ISocialProvider currentProvider;

    Texture2D screenShot;
    Action<bool> currentShareCallback;

    public void ShowSocialBindConfirm(string newToken, ISocialProvider provider)
    {
        this.newAccessToken = newToken;
        this.currentProvider = provider;

        this.bindConfirmPanel.SetActive(true);
    }

    public void OnUpdateClicked()
    {
        this.currentProvider.DoBindOverride();
        this.bindConfirmPanel.SetActive(false);
    }

    public void OnReloadClicked()
    {
        GameController gc = Singleton<GameController>.Instance;
        gc.SetAccessToken(this.newAccessToken);
        gc.SetSavedAccessToken(this.newAccessToken);
        gc.ClientIsOutOfSync(true, true);
        this.bindConfirmPanel.SetActive(false);        
    }

    public void OnCloseClicked()
    {
        this.bindConfirmPanel.SetActive(false);
    }

	public void TakeScreenShot(IEnumerable<GameObject> ObjectsToHide, IEnumerable<GameObject> ObjectsToShow, Action<bool> callback)
	{
	}
}
