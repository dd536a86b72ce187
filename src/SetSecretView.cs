/*
 * Lets the player set a secret. The input is checked locally and sent to the server only when it
 * passes. The result line then shows an error, success or failure text in place of the tip.
 */
using Weldarix.JSON;
using UnityEngine;
using UnityEngine.UI;

public class SetSecretView : MonoBehaviour
{
    [SerializeField]
    private Text secretText;
    [SerializeField]
    private Translatable resultText;

    private void OnEnable()
    {
        // Each time the view opens, the result line goes back to the tip and clears any earlier
        // outcome.
        resultText.SetTranslate("UI.Secret.Tip");
    }

    public void OnSetClicked()
    {
        string secret = secretText.text;
        if(CheckSecret(secret))
        {
            Singleton<GameController>.Instance.ServerHandler.UpdateSecret(secret, (success) => {
                resultText.SetTranslate(success ? "UI.Secret.Success" : "UI.Secret.Failure");
            });
        }
        else
        {
            resultText.SetTranslate("UI.Secret.Error");
        }

        // Logged on every click, whether the input is valid or not, and before any server reply.
        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("secret_set",false);
    }

    public void OnCloseClicked()
    {
        SceneSingleton<UIManage>.Instance.HideSetSecretView();

        SceneSingleton<WeldarixAnalytics>.Instance.CommonEvent("secret_close", false);
    }

    /// <summary>
    /// Accepts 6 to 16 characters, all ASCII letters or digits. For example, abc123 passes, abc 12
    /// fails on the space, and abc fails on length.
    /// </summary>
    private bool CheckSecret(string secret)
    {
        if (string.IsNullOrEmpty(secret))
        {
            return false;
        }
        if(secret.Length>16 || secret.Length<6)
        {
            return false;
        }

        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[0-9A-Za-z]+$");
        return regex.IsMatch(secret);
    }
}
