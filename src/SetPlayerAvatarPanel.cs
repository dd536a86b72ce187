/*
 * Rebuilds the avatar picker each time it is enabled. Avatar sprites are split by whether a card
 * entry with the same key exists, and owned ones are laid out first. Existing children are reused
 * by index, new ones are instantiated as needed, and leftovers are hidden. The panel height is
 * then sized for a four-column grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetPlayerAvatarPanel : MonoBehaviour
{
    public SetPlayerAvatar avatarEntityPrefab;
    public RectTransform iconsPanel;
    public RectTransform choosenTag;

    private void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        var allAvatars = SceneSingleton<UI_SpritesManager>.Instance.GetAllUserAvatars();
        Dictionary<string, Sprite> activedIcons = new Dictionary<string, Sprite>();
        Dictionary<string, Sprite> notActivedIcons = new Dictionary<string, Sprite>();

        foreach (var a in allAvatars)
        {
            // Avatar keys double as card ids, and owning the card makes an avatar selectable.
            if (Singleton<GameState>.Instance.cardManage.DoesCardEntryExist(a.Key))
            {
                activedIcons[a.Key] = a.Value;
            }
            else
            {
                notActivedIcons[a.Key] = a.Value;
            }
        }

        SetAvatars(activedIcons, notActivedIcons);

    }


    private void SetAvatars(Dictionary<string, Sprite> activedAvatar, Dictionary<string, Sprite> notAvtivedAvatar)
    {
        string currentChoosen = Singleton<GameController>.Instance.UserAvatar;

        // The shared index runs across both calls, so unowned avatars continue right after owned
        // ones and i ends as the number of entries in use.
        int i = 0;
        SetAvatars(activedAvatar, true, currentChoosen, ref i);
        SetAvatars(notAvtivedAvatar, false, currentChoosen, ref i);

        var layoutGroup = iconsPanel.GetComponent<GridLayoutGroup>();

        // This is the ceiling of i / 4 for four columns, so 9 entries give 3 rows.
        int rows = (i + 3) / 4;

        var layoutElement = avatarEntityPrefab.GetComponent<LayoutElement>();

        // With top and bottom padding of 10 each, spacing 20 and height 100, three rows give 20 +
        // 3 × 120 − 20 = 360.
        float height = (layoutGroup.padding.top + layoutGroup.padding.bottom) + rows * (layoutGroup.spacing.y + layoutElement.preferredHeight) - layoutGroup.spacing.y;
        iconsPanel.sizeDelta = new Vector2(iconsPanel.sizeDelta.x, height);



        // Children from index i onwards are left over from an earlier, longer list and are hidden,
        // not destroyed.
        for (; i < iconsPanel.childCount; i++)
        {
            Transform tfm = iconsPanel.GetChild(i);
            tfm.gameObject.SetActive(false);
        }
    }

    private void SetAvatars(Dictionary<string, Sprite> avatars, bool active, string choosenId, ref int i)
    {
        foreach (var icon in avatars)
        {
            SetPlayerAvatar avatarEntity;
            // Children are reused in order, and each child of iconsPanel is expected to carry a
            // SetPlayerAvatar.
            if (i < iconsPanel.childCount)
            {
                avatarEntity = iconsPanel.GetChild(i).GetComponent<SetPlayerAvatar>();
            }
            else
            {
                avatarEntity = Instantiate(avatarEntityPrefab);
                avatarEntity.transform.SetParent(iconsPanel);
                Utility.ResetLocalTransform(avatarEntity.transform);
            }

            // If no key matches the current avatar, the tag stays where it was last placed.
            if (icon.Key.Equals(choosenId))
            {
                SetChoosenAvatar(avatarEntity.transform);
            }

            avatarEntity.SetInfo(icon.Key, this, icon.Value, active);
            i++;
        }
    }




    /// <summary>
    /// Resetting scale and anchored position after reparenting puts the tag at the entry's anchor,
    /// whatever its previous parent was.
    /// </summary>
    private void SetChoosenAvatar(Transform target)
    {

        choosenTag.transform.SetParent(target);
        choosenTag.transform.localScale = Vector3.one;
        choosenTag.anchoredPosition = Vector2.zero;
    }

    public void OnCloseClicked()
    {
        SceneSingleton<UIManage>.Instance.HidePlayerIconView();
    }
}
