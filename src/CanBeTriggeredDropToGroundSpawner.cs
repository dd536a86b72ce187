/*
 * Finds spawn points by casting a ray down onto GroundLayer, 40 units above this object and
 * createDistance behind the respawn node's x, or the camera's x when no node is set. A nonzero
 * buildWidth adds two side rays, and the centre hit must be at least as high as both. When
 * needStickToGround is set, the ground hit's height is kept and the hit collider is remembered so
 * CreateRespawnable can stick the spawn to it. Otherwise the height is replaced by the node's or
 * this object's y. Respawning happens straight after the respawn animation starts, and a matching
 * Spine event respawns the last spawned object.
 */
using UnityEngine;

public class CanBeTriggeredDropToGroundSpawner : CanBeTriggeredSpawner
{
    public bool onGround;

    public bool needStickToGround;

    public float buildWidth;

    protected Transform groundTransform;

    public Vector3 originOffSet = new Vector3(0, 0, 0);

    public float buildHeight = 40;

    protected override void PlayRespawnAnimation(Vector3 position)
    {
        base.PlayRespawnAnimation(position);

        RespawnImmediately(position);
    }

    protected override void RespawnObject(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name == eventName)
        {
            spawnedObjects[spawnedObjects.Count - 1].Respawn();
            // Unsubscribing after the first matching event respawns the object only once per
            // animation.
            animationTarget.state.Event -= RespawnObject;
        }
    }

    protected override bool GetRespawnPosition(out Vector3 pos)
    {
        Vector3 upperOrigin = transform.position;
        upperOrigin.x = (respawnNode != null ? respawnNode.position.x : cachedCamTrans.position.x) - createDistance;
        // The fixed rise of 40 is separate from buildHeight. With this object at y 0 and
        // buildHeight 40, the ray covers y 40 down to 0, so ground below 0 is not found.
        upperOrigin.y += 40;

        RaycastHit info;

        // The mask sets only the bit for the GroundLayer layer.
        if (Physics.Raycast(upperOrigin, Vector3.down, out info, buildHeight, 1 << LayerMask.NameToLayer("GroundLayer")))
        {
            if (buildWidth != 0)
            {
                RaycastHit leftHit;
                RaycastHit rightHit;

                if (Physics.Raycast(upperOrigin + new Vector3(buildWidth / 2, 0, 0), Vector3.down, out leftHit, buildHeight, 1 << LayerMask.NameToLayer("GroundLayer")) &&
                    Physics.Raycast(upperOrigin - new Vector3(buildWidth / 2, 0, 0), Vector3.down, out rightHit, buildHeight, 1 << LayerMask.NameToLayer("GroundLayer")))
                {
                    // The centre must be the highest point. With the centre at y 2 and sides at 1
                    // and 2 it passes; a side at 3 fails, and the method returns false with a zero
                    // position.
                    if (info.point.y >= leftHit.point.y && info.point.y >= rightHit.point.y)
                    {
                        pos = info.point;
                        pos += originOffSet;

                        if (needStickToGround) {
                            // groundTransform is only updated when sticking is enabled, so
                            // otherwise it keeps whatever it held before.
                            groundTransform = info.collider.transform;
                            return true;
                        }

                        pos.y = respawnNode != null ? respawnNode.transform.position.y : transform.position.y;

                        return true;

                    }
                }

                pos = Vector3.zero;
                return false;
            }
            pos = info.point;
            pos += originOffSet;

            if (needStickToGround)
            {
                groundTransform = info.collider.transform;
                return true;
            }

            pos.y = respawnNode != null ? respawnNode.transform.position.y : transform.position.y;

            return true;
        }

        pos = Vector3.zero;

        return false;
    }

    protected override Respawnable CreateRespawnable(Vector3 position)
    {
        Respawnable result = base.CreateRespawnable(position);

        if(needStickToGround && groundTransform != null)
        {
            // A spawn with a respawn animation is put into the despawned state before being stuck
            // to the ground.
            if (!string.IsNullOrEmpty(respawnAnimation))
            {
                result.Despawned();
            }

            UtilityFunctions.StickToGround(result.transform, groundTransform);
        }

        return result;
    }

}
