/*
 * Shows a cross-promotion panel whose image is looked up by the app id held on the game
 * controller. SetView fills the image and then activates the panel, and CloseView passes closing
 * to the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MoreGameView : MonoBehaviour {

    public Image contentImage;
    public Text btnText;

    private int APPIndex;

    public void SetView()
    {
        contentImage.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetCrossPromoAppContentSprite(Singleton<GameController>.Instance.CrossPromoAppId);

        gameObject.SetActive (true);
    }

    public void OpenGame()
    {
    }

    public void CloseView()
    {
        SceneSingleton<UIManage>.Instance.HideMoreGameView();
    }
}
