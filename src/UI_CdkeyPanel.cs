/*
 * Lets the player redeem a typed code. Claiming sends the code to the server. A successful reply
 * loads the returned data, closes the panel and shows any rewards. Three known error messages
 * become a translated tip inside the panel, and any other error goes to the general server error
 * handler. Opening the panel resets the tip, and claim and close each send an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using Weldarix.JSON;
using UnityEngine.UI;

public class UI_CdkeyPanel : MonoBehaviour
{
    [SerializeField] private Text keyText;
    [SerializeField] private Translatable resultTip;

    private void OnEnable()
    {
        resultTip.SetTranslate("Cdkey.Tip");
    }

    public void OnClaimClicked()
    {
        string key = keyText.text;
        // An empty entry sends no request and no analytics event.
        if (string.IsNullOrEmpty(key))
            return;
        var request = new GenericRequest("cdkey/claim", "cdkey", new JSONValue(key));
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, OnCallback);
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("cdkey_claim");
    }

    private void OnCallback(JSONObject response)
    {
        if (NetworkRequestHandler.CheckResponse(response))
        {
            // Applies the server's returned data before the rewards are shown.
            Singleton<GameController>.Instance.LoadDataFromJson(response);
            SceneSingleton<UIManage>.Instance.HideCdkeyPanel();
            List<ResourceContent> contents = Utility.LoadResourceContents(response.GetArray("rewards"));
            // Rewards are shown only when parsing yields a list.
            if (contents != null)
            {
                SceneSingleton<UIManage>.Instance.ShowAward(contents);
            }
        }
        else
        {
            string title, message;
            NetworkRequestHandler.ParseErrorFromResponse(response, out title, out message);
            // Messages are matched exactly, so any other wording falls to the generic error path
            // while the panel stays open.
            if ("Not Exist CdKey".Equals(message))
            {
                resultTip.SetTranslate("Cdkey.KeyEroor");
            }
            else if ("CdKey Has Used".Equals(message))
            {
                resultTip.SetTranslate("Cdkey.KeyUsed");
            }
            else if ("Player Has Claimed".Equals(message))
            {
                resultTip.SetTranslate("Cdkey.PlayerClaimed");
            }
            else
            {
                Singleton<GameController>.Instance.ServerErrorOccurred(title, message);
            }
        }
    }

    public void OnCloseClicked()
    {
        SceneSingleton<UIManage>.Instance.HideCdkeyPanel();
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("cdkey_close");
    }
}
