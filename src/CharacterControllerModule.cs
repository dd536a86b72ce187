using UnityEngine;

/// <summary>
/// A plain character controller for runners: moves a capsule of the given radius and height
/// against the colliders of the GroundLayer, and keeps an additional force that gravity pulls down
/// and acceleration winds back to zero on x.
/// </summary>
public class CharacterControllerModule : MonoBehaviour
{
    /// <summary>
    /// Capsule centre, relative to the transform position.
    /// </summary>
    public Vector3 center = new Vector3(0f, 1f, 0f);
    public float radius = 0.5f;
    public float height = 2f;
    public float skinWidth = 0.05f;
    public float gravity = 90f;
    public float maxFallSpeed = 60f;
    public float acceleration = 10f;
    public Vector2 additionalForce;

    protected int groundMask;

    public bool isGrounded { get; protected set; }
    public bool IsTouchingWall { get; protected set; }
    public bool IsTouchingRoof { get; protected set; }

    protected virtual void Awake()
    {
        groundMask = 1 << LayerMask.NameToLayer("GroundLayer");
    }

    /// <summary>
    /// Moves by move, stopping at walls, roofs and the ground, and updates the contact flags.
    /// </summary>
    public void Move(Vector3 move)
    {
        Vector3 pos = transform.position;
        float halfHeight = height * 0.5f;
        RaycastHit hit;

        IsTouchingWall = false;
        if (move.x != 0f)
        {
            Vector3 dir = move.x > 0f ? Vector3.right : Vector3.left;
            if (Physics.Raycast(pos + center, dir, out hit, radius + Mathf.Abs(move.x), groundMask))
            {
                move.x = Mathf.Sign(move.x) * Mathf.Max(0f, hit.distance - radius);
                IsTouchingWall = true;
            }
            pos.x += move.x;
        }

        IsTouchingRoof = false;
        if (move.y > 0f)
        {
            if (Physics.Raycast(pos + center, Vector3.up, out hit, halfHeight + move.y, groundMask))
            {
                move.y = Mathf.Max(0f, hit.distance - halfHeight);
                IsTouchingRoof = true;
            }
            pos.y += move.y;
            isGrounded = false;
        }
        else if (Physics.Raycast(pos + center, Vector3.down, out hit, halfHeight + skinWidth - move.y, groundMask))
        {
            pos.y = hit.point.y + halfHeight - center.y;
            isGrounded = true;
        }
        else
        {
            pos.y += move.y;
            isGrounded = false;
        }
        pos.z += move.z;
        transform.position = pos;
    }

    public void UpdateAdditionalForceX(float dt)
    {
        additionalForce.x = Mathf.MoveTowards(additionalForce.x, 0f, acceleration * dt);
    }

    public void UpdateAdditionalForceY(float dt)
    {
        if (isGrounded && additionalForce.y <= 0f)
        {
            additionalForce.y = 0f;
            return;
        }
        if (IsTouchingRoof && additionalForce.y > 0f)
        {
            additionalForce.y = 0f;
        }
        additionalForce.y = Mathf.Max(additionalForce.y - gravity * dt, -maxFallSpeed);
    }
}
