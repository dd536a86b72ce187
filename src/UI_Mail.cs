/*
 * Rebuilds the list from the mail handle's mails each time it opens and after each accepted claim.
 * A click on an entry asks the mail handle to claim that mail. Rewards are shown only when the
 * claim returned some.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mailbox: each mail shows its title and text; claiming it collects its rewards and removes
/// it.
/// </summary>
public class UI_Mail : MonoBehaviour
{
    public Transform mailList;
    public Button mailEntryPrefab;
    public GameObject emptyHint;

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        // Destroy is deferred, so the old entries stay children until the end of the frame.
        for (int i = mailList.childCount - 1; i >= 0; i--)
        {
            Destroy(mailList.GetChild(i).gameObject);
        }
        List<MailHandle.Mail> mails = Singleton<GameState>.Instance.mailHandle.Mails;
        foreach (MailHandle.Mail mail in mails)
        {
            // Each click listener captures its own copy of the mail.
            MailHandle.Mail entryMail = mail;
            Button entry = Instantiate(mailEntryPrefab);
            entry.transform.SetParent(mailList);
            Utility.ResetRectTransform(entry.gameObject);
            entry.GetComponentInChildren<Text>().text = mail.title + "\n" + mail.content;
            entry.onClick.AddListener(() => OnClaimClicked(entryMail));
            entry.gameObject.SetActive(true);
        }
        emptyHint.SetActive(mails.Count == 0);
    }

    private void OnClaimClicked(MailHandle.Mail mail)
    {
        Singleton<GameState>.Instance.mailHandle.ClaimMail(mail, (success, rewards) =>
        {
            if (!success)
            {
                return;
            }
            Refresh();
            // Mails without rewards are removed with no award screen.
            if (rewards != null && rewards.Count > 0)
            {
                SceneSingleton<UIManage>.Instance.ShowAward(rewards);
            }
        });
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideMail();
    }
}
