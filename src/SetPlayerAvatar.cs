/*
 * One entry in the avatar picker. SetInfo fills the entry and shows it, marking avatars the player
 * does not own with the second material. A click either asks the server to switch avatar or shows
 * a not-owned hint.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SetPlayerAvatar : MonoBehaviour
{
    public Image bgImage;
    public Image iconImage;
    public Button chooseButton;
    public Material[] materials;

    private SetPlayerAvatarPanel iconPanel;
    private string Id;
    private bool active;
    public void SetInfo(string avatarId, SetPlayerAvatarPanel panel, Sprite avatarImage, bool active)
    {
        iconPanel = panel;
        this.Id = avatarId;
        this.active = active;

        // Every child image, inactive ones included, is reset to the first material before the
        // icon gets its own. This clears a reused entry's earlier look. An entry for an avatar the
        // player does not own needs at least two materials.
        Image[] allImage = this.GetComponentsInChildren<Image>(true);
        foreach (var image in allImage)
        {
            image.material = materials[0];
        }
        iconImage.sprite = avatarImage;
        iconImage.material = materials[active ? 0 :1];
        this.gameObject.SetActive(true);
    }

    public void OnChooseButtonClicked()
    {
        if (active)
        {
            Singleton<GameController>.Instance.ServerHandler.ChangePlayerAvatar(Id, changeCallback);
        }
        else
        {
            SceneSingleton<UIManage>.Instance.ShowHintView(Translatable.GetTranslation("UI.UserLogo.Info.NoCard"));
        }
    }
    /// <summary>
    /// Runs after the server change: it closes the picker and refreshes the settings view.
    /// </summary>
    public void changeCallback()
    {
        iconPanel.OnCloseClicked();
        SceneSingleton<UIManage>.Instance.SettingViewScript.Refresh();
    }

}
