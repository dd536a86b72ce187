/*
 * Fills the field with the current user name each time the dialog opens and rejects an entry that
 * is empty after trimming. Otherwise it sends a user/rename request that retries on network
 * errors. An accepted response hides the dialog and raises RenameSuccessListener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Weldarix.JSON;

/// <summary>
/// Name entry dialog. During the tutorial it cannot be closed, so the player has to pick a name.
/// </summary>
public class RenameView : MonoBehaviour
{
    public Text nameInput;
    public GameObject closeButton;

    public event Action RenameSuccessListener;

    void OnEnable()
    {
        nameInput.text = Singleton<GameController>.Instance.UserName;
        // Every enable shows the close button again, so a tutorial caller must call SetView after
        // the dialog is enabled.
        closeButton.SetActive(true);
    }

    public void SetView(bool isTutorial)
    {
        closeButton.SetActive(!isTutorial);
    }

    public void OnConfirmClicked()
    {
        // A name of only spaces trims to length 0 and gets the empty-name hint.
        string newName = nameInput.text.Trim();
        if (newName.Length == 0)
        {
            SceneSingleton<UIManage>.Instance.ShowHintView("UI.Rename.Empty".Translate());
            return;
        }
        GenericRequest request = new GenericRequest("user/rename", "name", (JSONValue)newName);
        Singleton<GameController>.Instance.ServerHandler.DoRequest(request, json =>
        {
            // A refused rename leaves the dialog open.
            if (!NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
            {
                return;
            }
            SceneSingleton<UIManage>.Instance.HideRenameView();
            if (RenameSuccessListener != null)
            {
                RenameSuccessListener();
            }
        }, true);
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideRenameView();
    }
}
