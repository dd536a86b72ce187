/*
 * Each time the panel is enabled, it shows the second element of the mail handler's current notice
 * pair, or a translated placeholder when there is no notice.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Notice : MonoBehaviour {

    public Translatable noticeText;

    void OnEnable()
    {
        Pair<int, string> notice = Singleton<GameState>.Instance.mailHandle.CurrentNotice;
        if(notice == null){
            noticeText.SetTranslate("UI.Notice.Null");
        }else{
            noticeText.SetText(Singleton<GameState>.Instance.mailHandle.CurrentNotice.Second);
        }
    }

    public void OnCloseClicked()
    {
        SceneSingleton<UIManage>.Instance.HideNoticePanel();
    }
}
