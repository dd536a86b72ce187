/*
 * On StartSkill, plays activeAudio and shows an hourglass for the player or the boss, chosen by
 * isPlayer. When the hourglass callback runs, the fever modifier addition changes by
 * currentAttributes[0]. If a follower exists, its animation plays and the follower is hidden when
 * the animation finishes. For the boss, the animation waits bossAnimationWaitTime seconds first.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredChangeFeverModifierAddition : CanBeTriggeredFollowerSpawner
{
    [FMODUnity.EventRef]
    public string activeAudio;

    public bool isPlayer = true;//false=Boss

    public float bossAnimationWaitTime = 2.0f;

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);

        SoundManager<GameSoundManager>.instance.PlaySoundOnce(activeAudio);

        SceneSingleton<UI_InGame>.Instance.ShowHourglassPaused(isPlayer, BoosterId, () =>
        {
            ChangeFever();
        });

        if (follower!=null)
        {
            StartCoroutine(PlayerAnamation());
        }
    }

    public void ChangeFever()
    {
        SceneSingleton<FeverController>.Instance.ChangeFeverModifierAddition(currentAttributes[0]);
    }

    public IEnumerator PlayerAnamation()
    {
        // Without an animation target, nothing plays and the follower is not hidden.
        if (follower.animationTarget == null)
            yield break;

        if (!isPlayer)
        {
            yield return new WaitForSeconds(bossAnimationWaitTime);
        }

        UtilityFunctions.PlayAnimation(follower.animationTarget, follower.animationName);
        // Checks at the end of each frame until the animation stops, then deactivates the
        // follower.
        while (follower.animationTarget.IsPlaying(follower.animationName))
        {
            yield return new WaitForEndOfFrame();
        }

        follower.gameObject.SetActive(false);

        yield return null;

    }
        
}
