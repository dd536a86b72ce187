/*
 * Holds one failed server request and its callback so the player can resend it. When there is
 * nothing to resend, or the player cancels, it marks the client out of sync instead. Both buttons
 * close the panel afterwards.
 */
using System;
using Weldarix.JSON;
using UnityEngine;
using UnityEngine.UI;

public class RetryPanel : MonoBehaviour
{
    private const string messageKey = "UI.Common.NetworkError.Retry";
    public Text message;

    private AbstractServiceRequest retryRequest;
    private Action<JSONObject> retryCallback;


    /// <summary>
    /// Stores the request and callback for OnRetryButtonClick. A later Show overwrites them.
    /// </summary>
    public void Show(string errorStr, AbstractServiceRequest request, Action<JSONObject> callback)
    {
        retryRequest = request;
        retryCallback = callback;
        message.text = Translatable.GetTranslation(messageKey);
        gameObject.SetActive(true);
    }

    public void OnRetryButtonClick()
    {
        // Both the request and the callback must be set to resend. Otherwise the client is flagged
        // out of sync, as with cancel, and the panel closes in either branch.
        if (retryRequest != null && retryCallback != null)
        {
            Singleton<GameController>.Instance.ServerHandler.DoRequest(retryRequest, retryCallback, true);
        }
        else
        {
            Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);

        }
        CloseRetryPanel();
    }

    public void OnCancelButtonClick()
    {
        Singleton<GameController>.Instance.ClientIsOutOfSync(true, true);
        CloseRetryPanel();
    }

    public void CloseRetryPanel()
    {
        gameObject.SetActive(false);
    }
}
