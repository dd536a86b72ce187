using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the player's bosses; choosing one makes it the PvP defence boss, and each one can be
/// upgraded with its fragments by its entry's upgradeButton.
/// </summary>
public class SelectBoss : MonoBehaviour
{
    public Transform bossList;
    public Button bossEntryPrefab;

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        for (int i = bossList.childCount - 1; i >= 0; i--)
        {
            Destroy(bossList.GetChild(i).gameObject);
        }
        int index = 0;
        foreach (var boss in Singleton<GameState>.Instance.bossManage.GetAllBoss())
        {
            string bossId = boss.bossId;
            int at = index++;
            Button entry = Instantiate(bossEntryPrefab);
            entry.transform.SetParent(bossList);
            Utility.ResetRectTransform(entry.gameObject);
            entry.GetComponentInChildren<Text>().text = ("Boss." + bossId).Translate() + " Lv." + boss.bossLv;
            entry.onClick.AddListener(() => OnBossSelected(bossId));
            entry.transform.Find("upgradeButton").GetComponent<Button>().onClick.AddListener(() => OnUpgradeClicked(at));
            entry.gameObject.SetActive(true);
        }
    }

    private void OnBossSelected(string bossId)
    {
        new CardUpLvHandle().EquipBoss(success =>
        {
            if (success)
            {
                SceneSingleton<UIManage>.Instance.HideSelectBossView();
            }
        }, bossId);
    }

    /// <summary>
    /// Upgrades the boss at that place of the list; the server takes its fragments.
    /// </summary>
    public void OnUpgradeClicked(int index)
    {
        new CardUpLvHandle().UpBossLevel((success, bossId, level) =>
        {
            if (success)
            {
                Refresh();
            }
        }, Singleton<GameState>.Instance.bossManage.GetAllBoss()[index].bossId, 0, 0);
    }

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideSelectBossView();
    }
}
