using UnityEngine;

/// <summary>
/// This parallels IMount but takes BoostablePlayerCharacter and exposes the ground, wall, roof and
/// gravity checks as methods.
/// </summary>
public interface Mount {
    void Jump();
    void HoldingActionToggled( bool val );

    int JumpsAvailable { get; set; }

    /// <summary>
    /// ForceMode selects how Unity applies the force, as it does for Rigidbody.AddForce.
    /// </summary>
    void AddForce( Vector3 force, ForceMode mode );
    void SetForce( Vector3 force );
    void Bounce( Vector3 force );

    Vector3 GetForce();

    void MountPlayer( BoostablePlayerCharacter character );
    void UnmountPlayer( bool shouldResume );

    bool IsGrounded();
    bool IsTouchingWall();
    bool IsTouchingRoof();
    float GetGravity();

    void ResetAnimationState();

    /// <summary>
    /// Returns the root node of this mount's prefab instance. This will be removed with the prefab when
    /// the magnet gets recycled.
    /// </summary>
    /// <returns>the root node of the magnet's prefab</returns>
    GameObject GetRootNode();
}
