/*
 * Player booster that lets the hero glide. While the held action is toggled on and the hero is
 * airborne, a coroutine stepped by hand in FixedUpdate caps downward speed at the second attribute
 * and shows flapping wings. The first attribute is the glide time budget; it is spent only while
 * falling and refilled whenever the hero is grounded. Activate creates a wings instance under the
 * hero and subscribes to the hold toggle, and Deactivate unsubscribes and destroys the wings.
 */
using UnityEngine;
using System.Collections;

public class GliderBoost : PlayerBooster 
{
    public Wings wingsPrototype;

    public string glideAnimation;

    // modifyable stats
    float glideTimer = 0f;

    Wings wings;
    /// <summary>
    /// Stepped with MoveNext in FixedUpdate instead of StartCoroutine, so it advances once per
    /// physics step and is cancelled simply by setting it to null.
    /// </summary>
    IEnumerator glideSequence;

    bool isToggled;

    public override void Activate()
    {
        base.Activate();
        SetupWingsToHero(player.transform);
        glideTimer = currentAttributes[0];
        // Removing before adding keeps a single subscription even if Activate runs more than once.
        player.OnHoldingActionToggledListeners -= HoldingToggled;
        player.OnHoldingActionToggledListeners += HoldingToggled;
        HideWings();
    }

    protected void HoldingToggled(BoostablePlayerCharacter cha, bool holding)
    {
        isToggled = holding;
        if (!isToggled)
        {
            HideWings();
        }
    }

    protected void PlayerLanded()
    {
        glideTimer = currentAttributes[0];
    }

    void FixedUpdate()
    {
        if(player == null || !isActive){
            return;
        }

        // Being carried or no longer alive cancels any glide and idles the wings.
        if (player.CurrentState == OwnSideRunningBattleEntity.CharacterState.Carried || player.VitalityStatus != ActiveBattleEntity.VitalityState.Alive)
        {
            glideSequence = null;
            wings.Idle();
            return;
        }

        if (isToggled && glideTimer > 0f && !player.IsGrounded && glideSequence == null)
        {
            glideSequence = Glide();
        }

        // Each physics step advances the glide by one yield. Once it finishes it is cleared, so a
        // new glide can start on a later step.
        if (glideSequence != null && !glideSequence.MoveNext())
        {
            glideSequence = null;
        }

        if (wings.IsFlying && glideSequence == null)
        {
            wings.Idle();
        }

        if (player.IsGrounded)
        {
            PlayerLanded();
        }
    }

    public override void Deactivate()
    {
        if (player != null)
        {
            player.OnHoldingActionToggledListeners -= HoldingToggled;
        }
        if (wings != null)
        {
            Destroy(wings.gameObject);
            wings = null;
        }

        base.Deactivate();
    }

    public void ShowWings()
    {
        wings.gameObject.SetActive(true);
    }

    public void HideWings()
    {
        if (wings == null){
            return;
        }
        wings.gameObject.SetActive(false);
    }

    IEnumerator Glide()
    {
        // Waits about 0.1 s of physics steps before gliding, for example five steps at a 0.02 s
        // fixed timestep.
        float glideDelay = 0.1f;
        while (glideDelay > 0f)
        {
            glideDelay -= Time.fixedDeltaTime;
            yield return null;
        }

        while (glideTimer > 0f && isToggled && !player.IsGrounded)
        {
            Vector3 force = player.GetForce();

            // The fall is capped only while falling: force.y is replaced by -currentAttributes[1].
            // Rising after a jump is therefore unaffected and uses no glide time.
            if (force.y < 0f)
            {
                if (!wings.IsFlying)
                {
                    wings.Fly();
                    ShowWings();
                }

                if (wings.gameObject.activeSelf && !player.AnimationTarget.IsPlaying(glideAnimation))
                {
                    player.PlayAnimation(glideAnimation, true, 0.1f);
                }

                glideTimer -= Time.fixedDeltaTime;
                force.y = -currentAttributes[1];
                player.SetForce(force);
            }
            yield return null;
        }
    }

    void SetupWingsToHero(Transform node)
    {
        if (wings != null)
        {
            GameObject.Destroy(wings.gameObject);
            wings = null;
        }

        wings = GameObject.Instantiate(wingsPrototype);
        // Parenting keeps world scale, so the prefab's local scale is saved first and restored
        // afterwards, making the wings scale with the hero node.
        Vector3 scale = wings.transform.localScale;
        wings.transform.parent = node;
        wings.transform.localPosition = new Vector3(0.45f,0.5f,0);
        wings.transform.localScale = scale;
        wings.Idle();
    }
}
