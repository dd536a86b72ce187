/*
 * Activate repeats the usual setup itself without calling base.Activate. It shows the object,
 * marks it active and unpaused, hooks StartSkill once, starts the trigger's condition check,
 * caches the player, scales particles to the follow target's x scale and remembers the follower's
 * parent. StartSkill spawns the follower, starts its AttractResourcesDefferent and ends the skill
 * after currentAttributes[1] seconds. EndSkill tells that component to end. Its callback then puts
 * the follower back under the saved parent and hides it.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredFairyWandBossSpawner : CanBeTriggeredFollowerSpawner
{
    private Transform oldParent;

    public override void Activate()
    {
        gameObject.SetActive(true);
        isActive = true;
        isPaused = false;
        tryActiveCustomizations();
        // Removing before adding keeps one StartSkill handler if Activate runs again.
        trigger.StartSkillListener -= StartSkill;
        trigger.StartSkillListener += StartSkill;
        trigger.StartCaculateTriggerCondition();
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        UtilityFunctions.ScaleParticles(followTarget.transform.localScale.x, particlesToScale);

        #region init follower
        oldParent = follower.transform.parent;

        #endregion

    }

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);

        SpawnFollower();
        follower.GetComponent<AttractResourcesDefferent>().StartSkill();
        StartCoroutine(DoingSkill());
    }

    private IEnumerator DoingSkill()
    {
        yield return new WaitForSeconds(currentAttributes[1]);
        EndSkill();
    }

    public override void EndSkill()
    {
        base.EndSkill();
        // The follower is reset only when the component invokes this callback, not right away.
        follower.GetComponent<AttractResourcesDefferent>().EndSkill(() => ReSetFollower());
    }

    private void ReSetFollower()
    {
        follower.transform.parent = oldParent;
        follower.gameObject.SetActive(false);
    }

}
