/*
 * Follower booster that intercepts the player's death by leaving the screen. Its handler, inserted
 * first in the player's before-death sequence, claims that death and has the saver carry the
 * player back, enlarging the saver during the rescue. It saves currentAttributes[0] times; after
 * the last rescue it removes its handler and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class WallBubble : FollowPlayerBooster 
{
    public SaverLogic saverLogic;
    [FMODUnity.EventRef]public string wallBubbleActivationAudio;
    public float scaleOnRescue = 2f;
    public float scaleBackToNormalTime = 2f;

    protected int currentSaveCount = 2;

    protected float originalScale = 1f;

    public override void Activate()
    {
        base.Activate();
        player.CustomBeforeDeathSequence.Insert(0, PlayerAboutToDie);
        currentSaveCount = (int)currentAttributes[0];
        originalScale = saverLogic.transform.localScale.x;
    }

    protected bool PlayerAboutToDie(PlayerCharacter cha, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        // Only off-screen deaths are claimed. True is returned even when a rescue is already
        // running, so that death is still claimed.
        if (reason != BattleEntity.DamageSourceType.OutOfScreen) { return false; }

        SoundManager<GameSoundManager>.instance.PlaySoundOnce(wallBubbleActivationAudio);
        if (saverLogic.CurrentState != SaverLogic.RescueState.OnRescue)
        {
            StartCoroutine(PlayerRescueSequence(cha));
        }
        return true;
    }

    protected IEnumerator PlayerRescueSequence(PlayerCharacter cha)
    {
        // The follower is disabled during the rescue and re-enabled only if saves remain.
        follower.Disabled = true;
        // The scale-up runs alongside the rescue and is not awaited.
        StartCoroutine(UtilityFunctions.ScaleTo(saverLogic.transform, saverLogic.transform.localScale, new Vector3(scaleOnRescue,scaleOnRescue,scaleOnRescue), 100f));
                                               
        yield return StartCoroutine(saverLogic.GoToRescue(player));

        yield return StartCoroutine(saverLogic.RescuePlayer());

        yield return StartCoroutine(saverLogic.LetGoOfPlayer());

        // 1 / scaleBackToNormalTime is passed as the rate, which is 0.5 with the default 2 s.
        StartCoroutine(UtilityFunctions.ScaleTo(saverLogic.transform, saverLogic.transform.localScale, new Vector3(originalScale, originalScale, originalScale), 1f / scaleBackToNormalTime));
        // With the attribute at 2, the first rescue leaves 1 save and the second reaches 0, which
        // ends the booster.
        currentSaveCount--;

        if (currentSaveCount <= 0)
        {
            SceneSingletonRequireExisting<IngameController>.Instance.Player.CustomBeforeDeathSequence.Remove(PlayerAboutToDie);
            StartCoroutine(Destruct());
        }
        else
        {
            follower.Disabled = false;

        }
    }

    protected IEnumerator Destruct()
    {
        Deactivate();

        yield break;
    }
}
