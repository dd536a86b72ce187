using System.Collections;
using UnityEngine;

/// <summary>
/// The boss's witch: she casts her spell, and a hero who can take a debuff turns into an animal
/// for spellDurationTime seconds; then she leaves.
/// </summary>
public class BossWitch : ActiveBattleEntity
{
    [Header("BossWitch")]
    public float spellDurationTime = 3f;
    public string castAnimation;
    [FMODUnity.EventRef]
    public string castAudio;

    public override void WakeUp()
    {
        base.WakeUp();
        StartCoroutine(CastSequence());
    }

    protected IEnumerator CastSequence()
    {
        PlayAnimation(castAnimation);
        yield return null;
        while (AnimationTarget != null && AnimationTarget.IsPlaying(castAnimation))
        {
            yield return null;
        }
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(castAudio);
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        if (player.CanBeDeBuff(player))
        {
            player.ChangeToAnimal(spellDurationTime);
            Singleton<EventController>.Instance.EventOccurred(GameEvent.CardEffect, GameEventString.WitchSheep);
        }
        Die(DamageSourceType.OutOfScreen, null);
    }
}
