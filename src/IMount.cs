/*
 * Contract for a mount ridden by a PlayerCharacter: it exposes wall and roof contact, mount time
 * and a settable jump count, performs jumps and bounces, gets and sets force, and mounts or
 * unmounts the player.
 */
using UnityEngine;

public interface IMount{

    float MountTime {
        get;
    }

    bool IsTouchingWall {
        get;
    }

    bool IsTouchingRoof {
        get;
    }

    int JumpsAvailable {
        get;
        set;
    }

    void DoJump();
    void Bounce(Vector3 force);
    void HoldingActionToggled(bool value);

    void MountPlayer(PlayerCharacter player);
    void UnmountPlayer(bool shouldResume);

    Vector3 GetForce();
    void SetForce(Vector3 force);

    GameObject GetRootNode();

    BattleEntity GetBattleEntity();

    void OnPlayerMounted(PlayerCharacter player);
    void OnPlayerUnmounted(PlayerCharacter player);
}
