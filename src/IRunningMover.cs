/*
 * Movement contract exposing ground, wall and roof contact, a settable acceleration, and an
 * additional force that can be set as a whole or per axis.
 */
using UnityEngine;

public interface IRunningMover {
    bool IsGrounded { get; }
    bool IsTouchingWall { get; }
    bool IsTouchingRoof { get; }
    Vector2 AdditionalForce { get; set; }
    float Accelaration { get; set; }

    void SetAdditionalForceX(float af);
    void SetAdditionalForceY(float af);
}
