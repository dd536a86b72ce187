/*
 * Lets the hero ride the mount found among this object's parents. Initialize must run first to
 * find that mount and make it mountable. After that, a live hero who is neither mounted nor
 * carried and who touches the trigger is handed to the mount's MountPlayer. MountPlayer records
 * the rider, switches to Carrying, starts the looping footsteps and a timed ride, while
 * UnmountPlayer undoes these steps. LateUpdate pins the rider to the mount's root node meanwhile,
 * and the mountable flag, apart from the state, closes the mount for a cool-down after each ride.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a running companion a mount: once initialized, the hero who runs into it rides it for the
/// mount's MountTime and is then let off; after as long again it can be ridden once more.
/// </summary>
public class BasicMountFunctionality : MonoBehaviour
{
    public enum MountState
    {
        Idle,
        Carrying
    }

    public string transitionToMountAnimation;
    public string whileMountedAnimation;
    public string transitionFromMountAnimation;
    [FMODUnity.EventRef]
    public string carryingAudio;
    public Vector3 riderOffset = new Vector3(0f, 1.5f, 0f);

    public MountState CurrentState { get; protected set; }

    public bool IsCarrying
    {
        get { return CurrentState == MountState.Carrying; }
    }

    protected IMount mount;
    protected PlayerCharacter rider;
    /// <summary>
    /// False from mounting until the cool-down in RideSequence ends, so an Idle mount can still
    /// refuse a rider.
    /// </summary>
    protected bool mountable;
    protected FMOD.Studio.EventInstance carryingSound;

    public void Initialize()
    {
        mount = GetComponentInParent<IMount>();
        CurrentState = MountState.Idle;
        rider = null;
        mountable = true;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (!mountable || mount == null || CurrentState != MountState.Idle)
        {
            return;
        }
        PlayerCharacter player = coll.GetComponentInParent<PlayerCharacter>();
        if (player == null || player.IsMounted || player.IsCarringOrReservedForCarring || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
        {
            return;
        }
        mount.MountPlayer(player);
    }

    public void MountPlayer(IMount mount, PlayerCharacter player)
    {
        this.mount = mount;
        rider = player;
        mountable = false;
        CurrentState = MountState.Carrying;
        player.Mount = mount;
        mount.OnPlayerMounted(player);
        // Null picks carryingAudio; this plays only because CurrentState was set to Carrying
        // above, since PlayCarryingAudio returns early otherwise.
        PlayCarryingAudio(null);
        StartCoroutine(RideSequence());
    }

    protected IEnumerator RideSequence()
    {
        // With a MountTime of 5, the hero is let off at 5 seconds and the mount takes a new rider
        // at 10.
        yield return new WaitForSeconds(mount.MountTime);
        // A rider already let off before the time ran out is not unmounted a second time.
        if (rider != null)
        {
            mount.UnmountPlayer(true);
        }
        yield return new WaitForSeconds(mount.MountTime);
        mountable = true;
    }

    /// <summary>
    /// A rider who should resume runs on from where he was let off.
    /// </summary>
    public void UnmountPlayer(IMount mount, bool shouldResume)
    {
        // Makes a repeated call harmless, such as the one from RideSequence after an earlier
        // unmount.
        if (rider == null)
        {
            return;
        }
        PlayerCharacter player = rider;
        // Cleared before the callbacks, so LateUpdate stops pinning the player and a nested call
        // returns early.
        rider = null;
        CurrentState = MountState.Idle;
        StopCarryingAudio(true);
        player.Mount = null;
        mount.OnPlayerUnmounted(player);
        if (shouldResume)
        {
            // Runs on the player's own object, not on the mount's.
            player.StartCoroutine(player.Run());
        }
    }

    void LateUpdate()
    {
        if (rider != null)
        {
            // LateUpdate comes after the frame's Update calls, so the rider follows the root
            // node's final position for the frame.
            rider.transform.position = mount.GetRootNode().transform.position + riderOffset;
        }
    }

    /// <summary>
    /// Empty names become null, so callers test for a missing animation with a single null check.
    /// </summary>
    public string GetTransitionToMountAnimation()
    {
        return string.IsNullOrEmpty(transitionToMountAnimation) ? null : transitionToMountAnimation;
    }

    public string GetWhileMountedAnimation()
    {
        return string.IsNullOrEmpty(whileMountedAnimation) ? null : whileMountedAnimation;
    }

    public string GetTransitionFromMountAnimation()
    {
        return string.IsNullOrEmpty(transitionFromMountAnimation) ? null : transitionFromMountAnimation;
    }

    /// <summary>
    /// Puts the mount back on the loop of its state, while it carries.
    /// </summary>
    public void ResetAnimationState()
    {
        if (IsCarrying && GetWhileMountedAnimation() != null)
        {
            mount.GetBattleEntity().PlayAnimation(whileMountedAnimation, true);
        }
    }

    /// <summary>
    /// Starts the footsteps of the carrying mount; audio, when given, replaces carryingAudio.
    /// </summary>
    public void PlayCarryingAudio(string audio)
    {
        string path = string.IsNullOrEmpty(audio) ? carryingAudio : audio;
        if (!IsCarrying || string.IsNullOrEmpty(path))
        {
            return;
        }
        // Stops the loop still held, so the new one replaces it instead of playing over it.
        StopCarryingAudio(true);
        carryingSound = SoundManager<GameSoundManager>.instance.PlayLoopSounds(path);
    }

    public void StopCarryingAudio(bool immediate)
    {
        if (carryingSound != null)
        {
            carryingSound.stop(immediate ? FMOD.Studio.STOP_MODE.IMMEDIATE : FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            carryingSound = null;
        }
    }
}
