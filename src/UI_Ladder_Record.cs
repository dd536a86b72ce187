/*
 * Fills a vertical list with one entry per stored PVP record. It reuses the panel's existing
 * children, creates more from the recordEntity prefab when records outnumber them, and hides any
 * surplus. It then sets the panel height from the layout group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UI_Ladder_Record : MonoBehaviour
{
    public UI_Ladder_Record_Entity recordEntity;

    public RectTransform recordPanel;
    public void SetInfo()
    {
        var records = Singleton<GameState>.Instance.ArenaOffice.PvPRecords;

        // With fewer records than children, the first children are filled and the rest hidden.
        // Equal counts take the other branch, which then creates nothing.
        if (records.Count < recordPanel.childCount)
        {
            int i = 0;
            for (; i < records.Count; i++)
            {
                Transform trans = recordPanel.GetChild(i);
                trans.GetComponent<UI_Ladder_Record_Entity>().SetInfo(records[i]);
                trans.gameObject.SetActive(true);
            }
            for (; i < recordPanel.childCount; i++)
            {
                recordPanel.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            int i = 0;
            for (; i < recordPanel.childCount; i++)
            {
                Transform trans = recordPanel.GetChild(i);
                // Every existing child is filled here, since there are at least as many records as
                // children.
                trans.GetComponent<UI_Ladder_Record_Entity>().SetInfo(records[i]);
                trans.gameObject.SetActive(true);
            }
            for (; i < records.Count; i++)
            {
                // New entries go under the panel with unit scale and zero local position, leaving
                // the layout group to place them.
                UI_Ladder_Record_Entity recordEntity = UnityEngine.Object.Instantiate(this.recordEntity);
                recordEntity.transform.SetParent(recordPanel);
                recordEntity.transform.localScale = Vector3.one;
                recordEntity.transform.localPosition = Vector3.zero;
                recordEntity.SetInfo(records[i]);
                recordEntity.gameObject.SetActive(true);
            }
        }

        VerticalLayoutGroup layoutGroup = recordPanel.GetComponent<VerticalLayoutGroup>();
        Vector2 recordSize = this.recordPanel.sizeDelta;
        // Height counts every record, not active children. Example: padding 10+10, 4 records of
        // height 100, spacing 5 gives 20 + 15 + 400 = 435. With no records the height is the
        // padding.
        recordSize.y = layoutGroup.padding.top + layoutGroup.padding.bottom + Mathf.Max(0, records.Count - 1) * layoutGroup.spacing
            + records.Count * this.recordEntity.GetComponent<LayoutElement>().preferredHeight;
        this.recordPanel.sizeDelta = recordSize;
    }

    public void OnCloseClicked()
    {
        SceneSingleton<UIManage>.Instance.HideLadderRecords();
    }


}
