/*
 * Drives one gift slot in the UI. SetInfo fills its icon and amount. When a countdown text is set,
 * Update switches between a running countdown and a ready-to-claim state based on the daily gift
 * wait time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gift : MonoBehaviour
{
    public Image icon;
    public Text amount;
    public Text time;
    public Transform button;
    public Button getBtn;
    public SkeletonGraphic skeletonTarget;
    protected float sinceTime;
    private bool updateTime = true;
    protected Vector3 offSetPos = new Vector3(0, 0, 0);

    void OnEnable()
    {
        updateTime = true;
    }

    public void SetInfo(ResourceType type, string id, int amount)
    {
        icon.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetSprite(type, id);
        this.amount.text = "X " + amount.ToString();
    }

    void Update()
    {
        if (time != null)
        {
            if (Singleton<GameState>.Instance.dailyGiftHandle.GetWaitSeconds() <= 0)
            {
                // updateTime makes CanGetstate run once per ready period; CanNotGetstate or
                // OnEnable re-arms it.
                if (updateTime)
                {
                    CanGetstate();
                }
            }
            else
            {
                CanNotGetstate();
            }
        }
        if (skeletonTarget != null)
        {
            Spine.Bone bone2 = skeletonTarget.Skeleton.FindBone("bone2");
            // The button follows the Spine bone: its world coordinates are scaled by 100 and the y
            // value is lowered by 200.
            button.GetComponent<RectTransform>().localPosition = new Vector3(bone2.WorldX * 100, (bone2.WorldY * 100) - 200, 0);
        }
    }

    private void CanNotGetstate()
    {
        if (!updateTime)
        {
            updateTime = true;
        }
        int waitSeconds = Singleton<GameState>.Instance.dailyGiftHandle.GetWaitSeconds();
        // Formats the wait as hours, minutes and seconds: 3725 gives 01:02:05.
        time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", waitSeconds / 3600, (waitSeconds / 60 % 60), waitSeconds % 60);
        // The idle animation is started only when it is not already playing, so it is not
        // restarted every frame.
        if (!UtilityFunctions.IsPlayingAnimation(skeletonTarget, "idle"))
        {
            UtilityFunctions.PlayAnimation(skeletonTarget, "idle", true);
        }
    }

    private void CanGetstate()
    {
        time.text = string.Empty;
        UtilityFunctions.PlayAnimation(skeletonTarget, "gift", true);
        getBtn.interactable = true;
        updateTime = false;
    }
}
