using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the player's bosses; choosing one makes it the PvP defence boss.
/// </summary>
public class SelectBoss : MonoBehaviour
{
    public Transform bossList;
    public Button bossEntryPrefab;

    void OnEnable()
    {
        for (int i = bossList.childCount - 1; i >= 0; i--)
        {
            Destroy(bossList.GetChild(i).gameObject);
        }
        foreach (var boss in Singleton<GameState>.Instance.bossManage.GetAllBoss())
        {
            string bossId = boss.bossId;
            Button entry = Instantiate(bossEntryPrefab);
            entry.transform.SetParent(bossList);
            Utility.ResetRectTransform(entry.gameObject);
            entry.GetComponentInChildren<Text>().text = ("Boss." + bossId).Translate() + " Lv." + boss.bossLv;
            entry.onClick.AddListener(() => OnBossSelected(bossId));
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

    public void Close()
    {
        SceneSingleton<UIManage>.Instance.HideSelectBossView();
    }
}
