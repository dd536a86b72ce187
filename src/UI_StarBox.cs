/*
 * Star chest panel for one scene and difficulty: it shows the player's star count, three reward
 * tiers whose targets are one, two and three times the scene's level count, and a claim button per
 * tier. SetView stores the scene and difficulty, which every later call reads, then rebuilds the
 * view. Claiming sends a chest request through pveHandler; on success the callback shows the
 * rewards, refreshes the button states and plays the gem particles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//星星宝箱
public class UI_StarBox : MonoBehaviour
{
    public Text myStarAmountText;
    public Text[] needStarAmountTexts;
    public GameObject awardItemObj;
    public Button[] getAwardBtns;
    /// <summary>
    /// Entry 0 is the claimable look, entry 1 the not-claimable look.
    /// </summary>
    public Sprite[] getAwardBtnSprites;
    /// <summary>
    /// Per-tier marker shown in place of the button once the tier's star target is reached and its
    /// chest is not claimable.
    /// </summary>
    public GameObject[] getDownStateObjs;
    public Transform[] awardLists;

    //设置领取过奖励的宝箱的特效效果
    public ParticleSystem[] gemParticle;

    /// <summary>
    /// Moved onto the pressed button so the effect plays at that button.
    /// </summary>
    public Transform partical;
    /// <summary>
    /// Set by SetView; chest requests send nowScene + 1, while the star, level-count and
    /// chest-state queries take nowScene as is.
    /// </summary>
    private int nowScene;
    private int nowDif;

    /// <summary>
    /// Hides the gem effects each time the panel is enabled, so they show only after a successful
    /// claim.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < gemParticle.Length; i++)
        {
            gemParticle[i].gameObject.SetActive(false);
        }
    }

    public void SetView(int sceneId, int dif)
    {
        nowScene = sceneId;
        nowDif = dif;
        InitTreasureBoxView();
    }

    public void CloseStarBox()
    {
        UIManage.Instance.HideLevelStarBox();
    }
    /// <summary>
    /// 获得任务奖励
    /// </summary>
    public void GetAward(int id)
    {
        // Maps the tier index to a chest id: difficulty 1 adds 4, any other difficulty adds 1.
        // Example: id 2 gives 6 on difficulty 1 and 3 otherwise.
        int awardId = nowDif == 1 ? id + 4 : id + 1;

        //设置粒子特效的父物体
        partical.position = getAwardBtns[id].transform.position;
        Singleton<GameState>.Instance.pveHandler.Chest(GetAwardCallback, awardId, nowScene + 1);
    }

    private void GetAwardCallback(bool success, List<ResourceContent> rewards)
    {
        // Nothing happens on failure; on success the star count is read again and all three
        // buttons are refreshed from the current chest states.
        if (success)
        {
            UIManage.Instance.ShowAward(rewards, null);
            var amount = GameDatas.levels.GetRegionLevelCount(nowScene);
            var starAmount = Singleton<GameState>.Instance.pveHandler.GetSceneStarAmount(nowScene, nowDif);
            SetBoxBtn(amount, starAmount);
            UIManage.Instance.chooseLevelScript.SetStarBoxAnimation();

            for (int i = 0; i < gemParticle.Length; i++)
            {
                gemParticle[i].gameObject.SetActive(true);
                gemParticle[i].Play();
            }
        }
    }

    /// <summary>
    /// Disables every button first, then fills the three target labels as multiples of the level
    /// count. Example: 8 levels gives targets 8, 16 and 24.
    /// </summary>
    public void InitTreasureBoxView()
    {
        var starAmount = Singleton<GameState>.Instance.pveHandler.GetSceneStarAmount(nowScene, nowDif);
        myStarAmountText.text = "X " + starAmount;

        var amount = GameDatas.levels.GetRegionLevelCount(nowScene);
        for (int i = 0; i < getAwardBtns.Length; i++)
        {
            getAwardBtns[i].interactable = false;
        }

        needStarAmountTexts[0].text = "X " + amount;
        needStarAmountTexts[1].text = "X " + amount * 2;
        needStarAmountTexts[2].text = "X " + amount * 3;

        for (int i = 1; i < 4; i++)
        {
            // Each tier asks for the rewards at amount * i stars; old AwardItem children are
            // destroyed first so rebuilding the view does not stack items.
            var rewards = GameDatas.levels.GetStarReward(nowDif, nowScene, amount * i);

            var curItems = awardLists[i - 1].GetComponentsInChildren<AwardItem>();
            for (int j = 0; j < curItems.Length; j++)
            {
                Destroy(curItems[j].gameObject);
            }

            // A tier with no rewards is left empty; later tiers are still built.
            if (rewards == null)
                continue;

            for (int j = 0; j < rewards.Count; j++)
            {
                GameObject awardItem = Instantiate(awardItemObj);
                awardItem.GetComponent<Transform>().SetParent(awardLists[i - 1].transform);
                Utility.ResetRectTransform(awardItem);

                Sprite sprite = UI_SpritesManager.Instance.GetSprite(rewards[j].类型, rewards[j].id);
                if (sprite != null)
                {
                    // Items whose sprite resolves to null are still shown, but without SetView.
                    awardItem.GetComponent<AwardItem>().SetView(sprite, rewards[j].数量);
                }
                awardItem.SetActive(true);
            }
            // Runs inside the loop, once per tier that has rewards, so a tier skipped by continue
            // does not trigger a refresh.
            SetBoxBtn(amount, starAmount);
        }
    }

    /// <summary>
    /// Per tier: a claimable chest gets an enabled button with sprite 0; otherwise the button is
    /// disabled with sprite 1 and hidden once the star target is reached, with the done marker
    /// shown instead.
    /// </summary>
    private void SetBoxBtn(int maxLevelAmount, int starAmount)
    {
        for (int i = 1; i < 4; i++)
        {
            // Chest state slot: difficulty 0 reads slots 0..2, any other difficulty slots 3..5.
            // Example: tier 2 on difficulty 1 reads slot 4.
            var state = Singleton<GameState>.Instance.pveHandler.GetChestState(nowScene, nowDif == 0 ? i - 1 : i + 2);
            if (state)
            {
                getAwardBtns[i - 1].interactable = true;
                getAwardBtns[i - 1].GetComponent<Image>().sprite = getAwardBtnSprites[0];
                getAwardBtns[i - 1].gameObject.SetActive(true);
                getDownStateObjs[i - 1].gameObject.SetActive(false);
            }
            else
            {
                getAwardBtns[i - 1].interactable = false;
                getAwardBtns[i - 1].GetComponent<Image>().sprite = getAwardBtnSprites[1];
                // Example: 8 levels and 17 stars reaches tiers 1 and 2 but not tier 3 (target 24),
                // so only tier 3 keeps its grey button visible.
                var reached = starAmount >= maxLevelAmount * i;
                getAwardBtns[i - 1].gameObject.SetActive(!reached);
                getDownStateObjs[i - 1].gameObject.SetActive(reached);
            }
        }
    }

}
