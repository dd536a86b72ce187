/*
 * After the standard end-of-drag handling, tells the check-point script that the drag ended.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectMe : ScrollRect
{
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        //当滑动结束 调用

        SceneSingleton<UIManage>.Instance.checkPointScript.OnScrollRectEndDrag();
    }
}
