/*
 * A static grab bag of helpers and extension methods for a Unity game built on Spine animation. It
 * covers easing and spline math, angle and camera-distance math, and conversions of bounds and
 * directions between transforms. It also has coroutine routines that scale or move a transform
 * over time, area-damage queries that use physics overlap spheres against BattleEntity types,
 * Spine track-0 playback, and tolerant string parsing. The coroutines do nothing until a caller
 * starts them with StartCoroutine, and then advance one step per frame. The only shared state is
 * the read-only epoch field used for timestamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using FighterStatus = BattleEntity.EntityVitalityStatus;

public static class UtilityFunctions
{
    /// <summary>
    /// Returns a signed force that grows with distance to the target. For example, baseSpeed 2,
    /// deltaToTarget 5, maxMultiplier 3 and distanceForMaxMultiplier 10 give baseForce -2 and
    /// posDeltaToTarget -0.5, so the result is -2 + 3 = 1. A delta of -10 or beyond saturates at -2
    /// + (-6) = -8, and a delta of 0 returns -2.
    /// </summary>
    public static float CalculateSmoothFollowForce(float baseSpeed, float deltaToTarget, float maxMultiplier, float distanceForMaxMultiplier)
    {
        float baseForce = -baseSpeed;
        //pre: if deltaToTarget < 0 then the object needs to go to -x
        //post: if deltaToTarget < 0 then the object needs to go to +x
        float posDeltaToTarget = -(Mathf.Clamp(deltaToTarget, -distanceForMaxMultiplier, distanceForMaxMultiplier) / Mathf.Abs(distanceForMaxMultiplier));
        // The delta is clamped first, so the multiplier term never exceeds maxMultiplier times
        // baseForce.
        return (baseForce + (baseForce * maxMultiplier * posDeltaToTarget));
    }

    /// <summary>
    /// Does a list of entries contain a specific entry?
    /// </summary>
    public static bool DoesListContainEntry<T>(this T[] list, T entry)
    {
        // Iterating a null array throws a NullReferenceException, so the array itself must not be
        // null.
        foreach (T target in list)
        {
            // The static object.Equals handles null on either side and uses the element's own
            // Equals override; value types are boxed for the comparison.
            if (object.Equals(target, entry))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Fast start, slow finish: t = 0 gives 0, while t = 1 gives 1 - 2^-10 ≈ 0.999, not exactly 1.
    /// </summary>
    public static float TweenExponentialOut(float t)
    {
        return (1.0f - Mathf.Pow(2.0f, -10.0f * t));
    }

    /// <summary>
    /// Mirror of the exponential-out curve: t = 1 gives exactly 1, while t = 0 gives 2^-10 ≈
    /// 0.00098, not exactly 0.
    /// </summary>
    public static float TweenExponentialIn(float t)
    {
        return Mathf.Pow(2.0f, 10.0f * (t - 1.0f));
    }

    public static float TweenQuadraticIn(float t)
    {
        return t * t;
    }

    public static float TweenQuadraticOut(float t)
    {
        // Expands to 2t - t², so t = 0.5 gives 0.75 and t = 1 gives 1.
        return -1.0f * t * (t - 2.0f);
    }

    /// <summary>
    /// A null array is ignored; the single-system overload skips null entries.
    /// </summary>
    public static void ScaleParticles(float s, ParticleSystem[] particleSystems)
    {
        if (particleSystems == null)
            return;

        foreach (ParticleSystem ps in particleSystems)
        {
            ScaleParticles(s, ps);
        }
    }

    /// <summary>
    /// Renderer.bounds are world-space axis-aligned boxes, so they are merged in world space first
    /// and then converted into the local space of go. If no renderers are found, the out array is
    /// empty and the result is a unit box at the origin.
    /// </summary>
    public static Bounds CalculateLocalBoundsFromChildren(this GameObject go, out MeshRenderer[] renderersUsed, MeshRenderer[] optionalBoundsRenderers = null)
    {
        MeshRenderer[] renderers;
        // Caller-supplied renderers replace the child search only when the array is non-empty.
        if (optionalBoundsRenderers != null && optionalBoundsRenderers.Length > 0)
        {
            renderers = optionalBoundsRenderers;
        }
        else
        {
            renderers = go.GetComponentsInChildren<MeshRenderer>();
        }

        if (renderers == null || renderers.Length == 0)
        {
            renderersUsed = new MeshRenderer[0];
            return new Bounds(Vector3.zero, Vector3.one);
        }
        else
        {
            // Seeds with the first renderer's box so the merge never starts from a zero-size box
            // at the origin.
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }

            //MAGIC
            Vector3 bSz = bounds.size;
            // The size is converted as a direction with w = 0, so only the rotation and scale of
            // worldToLocal apply. For example, under a uniform parent scale of 2, a world size of
            // (4,4,4) becomes (2,2,2) locally.
            bSz = go.transform.InverseTransformIgnoreTranslation(bSz);
            bounds.size = bSz;
            //END MAGIC

            bounds.center = go.transform.InverseTransformPoint(bounds.center);
            renderersUsed = renderers;
            return bounds;
        }
    }

    /// <summary>
    /// Setting w to 0 multiplies the matrix's translation column by zero, so the vector is only
    /// rotated and scaled. The Vector4 product converts back to a Vector3 by dropping w.
    /// </summary>
    public static Vector3 TransformIgnoreTranslation(this Transform transform, Vector3 vec)
    {
        Matrix4x4 m = transform.localToWorldMatrix;
        Vector4 vec4 = new Vector4(vec.x, vec.y, vec.z, 0.0f);
        return m * vec4;
    }

    /// <summary>
    /// The inverse counterpart, using worldToLocalMatrix with w = 0 so translation is ignored.
    /// </summary>
    public static Vector3 InverseTransformIgnoreTranslation(this Transform transform, Vector3 vec)
    {
        Matrix4x4 m = transform.worldToLocalMatrix;
        Vector4 vec4 = new Vector4(vec.x, vec.y, vec.z, 0.0f);
        return m * vec4;
    }

    /// <summary>
    /// Hits every live opposing entity whose collider lies in the sphere and returns how many were
    /// hit. Weapons are killed outright; other entities receive ent.damage, so the count includes
    /// entities that survive the damage.
    /// </summary>
    public static int DestroyEnemiesAroundArea(BattleEntity ent, Vector3 position, float radius, bool isBoss = false, bool destroyEnemeyWeapon = true)
    {
        // Each layer contributes one bit; the flags OR in the boss and enemy-weapon layers.
        int layerMask = 1 << LayerMask.NameToLayer("EnemyLayer");
        if (isBoss)
        {
            layerMask = layerMask | 1 << LayerMask.NameToLayer("Boss");
        }
        if (destroyEnemeyWeapon)
        {
            layerMask = layerMask | 1 << LayerMask.NameToLayer("EnemyWeapon");
        }

        Collider[] colliders = Physics.OverlapSphere(position, radius, layerMask);

        int numKills = 0;
        foreach (Collider col in colliders)
        {
            // The entity component may sit on the collider's object or on its direct parent; no
            // deeper ancestors are checked.
            ActiveBattleEntity be = col.GetComponent<ActiveBattleEntity>();
            if (be == null && col.transform.parent != null)
                be = col.transform.parent.GetComponent<ActiveBattleEntity>();

            if (be == null)
                continue;
            if (be.VitalityStatus != FighterStatus.Alive)
                continue;
            // Entities on ent's side are skipped, so friendly units inside the radius are
            // untouched.
            if (ent.OnSameSide(be.sidedWith))
                continue;

            if (be is Weapon)
            {
                be.StartDyingSequence(BattleEntity.DamageSourceType.EnemyDefault, null);
            }
            else
            {
                be.TakeDamage(ent.damage, ent, BattleEntity.DamageSourceType.EnemyDefault, null);
            }

            numKills++;
        }

        return numKills;
    }

    /// <summary>
    /// Unlike the enemy version, this damages at most one player, by exactly 1, and returns true as
    /// soon as one is hit. It returns false if no live opposing player is inside the sphere.
    /// </summary>
    public static bool DamagePlayerAroundArea(BattleEntity ent, Vector3 position, float radius)
    {
        int layerMask = 1 << LayerMask.NameToLayer("PlayerLayer");

        Collider[] colliders = Physics.OverlapSphere(position, radius, layerMask);

        int numKills = 0;
        foreach (Collider col in colliders)
        {
            PlayerCharacter p = col.GetComponent<PlayerCharacter>();
            if (p == null && col.transform.parent != null)
                p = col.transform.parent.GetComponent<PlayerCharacter>();

            if (p == null)
                continue;
            if (p.VitalityStatus != FighterStatus.Alive)
                continue;
            if (ent.OnSameSide(p.sidedWith))
                continue;

            p.TakeDamage(1, ent, BattleEntity.DamageSourceType.EnemyDefault);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses scaled time, so a Time.timeScale of 0 holds the wait.
    /// </summary>
    public static IEnumerator DestroyBattleEntityAfterTimeIfAlive(BattleEntity ent, float t)
    {
        yield return new WaitForSeconds(t);
        // Re-checks after the wait, because the entity may have died or been destroyed in the
        // meantime.
        if (ent != null && ent.VitalityStatus == FighterStatus.Alive)
        {
            ent.StartDyingSequence(BattleEntity.DamageSourceType.Unknown, null);
        }
    }

    /// <summary>
    /// A triangle wave between -halfrange and +halfrange. With halfrange 1: val 0 → -1, 1 → 0, 2 →
    /// 1, 3 → 0.
    /// </summary>
    public static float Mirror(float val, float halfrange)
    {
        return Mathf.PingPong(val, 2.0f * halfrange) - halfrange;
    }

    /// <summary>
    /// Reflects the bounds center through pos. For example, pos (2,0,0) with center (1,0,0) gives
    /// (3,0,0).
    /// </summary>
    public static Vector3 GetCenteredPosition(Bounds bounds, Vector3 pos)
    {
        return pos + (pos - bounds.center);
    }

    /// <summary>
    /// Applies the scalar triangle wave independently on each axis with that axis's half range.
    /// </summary>
    public static Vector3 Mirror(Vector3 val, Vector3 halfrange)
    {
        val.x = Mirror(val.x, halfrange.x);
        val.y = Mirror(val.y, halfrange.y);
        val.z = Mirror(val.z, halfrange.z);
        return val;
    }

    public static void ScaleParticles(float s, ParticleSystem particleSystem)
    {
        if (particleSystem == null)
            return;
        // Multiplies the current value, so repeated calls compound: two calls with s = 2 give four
        // times the original size.
        particleSystem.startSize = particleSystem.startSize * s;
    }

    /// <summary>
    /// A null array is a no-op, but each entry must be non-null.
    /// </summary>
    public static void OptionalPlayParticles(ParticleSystem[] particleSystems)
    {
        if (particleSystems == null)
            return;
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Play();
        }
    }

    public static void OptionalPauseParticles(ParticleSystem[] particleSystems)
    {
        if (particleSystems == null)
            return;
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Pause();
        }
    }

    public static void OptionalStopParticles(ParticleSystem[] particleSystems)
    {
        if (particleSystems == null)
            return;
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Stop();
        }
    }

    /// <summary>
    /// Polls unscaled real time once per frame, so it still completes while the game is paused with
    /// timeScale 0. A non-positive duration ends without yielding.
    /// </summary>
    public static IEnumerator WaitForSecondsIgnoreTimeScale(float seconds)
    {
        float startedTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startedTime < seconds)
        {
            yield return null;
        }
    }

    /// <summary>
    /// t advances by speed × deltaTime, so the scale takes about 1/speed seconds (speed 2 → 0.5 s).
    /// Speed must be positive for the loop to end.
    /// </summary>
    public static IEnumerator ScaleTo(this Transform transform, Vector3 start, Vector3 to, float speed)
    {
        float t = 0.0f;
        bool moving = true;
        while (moving)
        {
            t += speed * Time.deltaTime;
            // Clamping on the final step lands exactly on `to`, despite frame-time overshoot.
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            // Checked each frame so the coroutine stops quietly if the transform is destroyed
            // mid-tween.
            if (transform == null)
                yield break;
            transform.localScale = start * (1.0f - t) + to * t;
            yield return null;
        }
    }

    /// <summary>
    /// Same interpolation as ScaleTo, but t is recomputed from real elapsed time instead of
    /// accumulated deltaTime, so it ignores timeScale. The first frame applies `start` exactly.
    /// </summary>
    public static IEnumerator IgnoreTimeScaleScaleTo(this Transform transform, Vector3 start, Vector3 to, float speed)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0.0f;
        bool moving = true;
        while (moving)
        {
            t = speed * (Time.realtimeSinceStartup - startTime);
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            if (transform == null)
                yield break;
            transform.localScale = start * (1.0f - t) + to * t;
            yield return null;
        }
    }

    /// <summary>
    /// Interpolates x and y from start to `to` over about 1/speed seconds. z is held at start.z for
    /// the whole move, so `to.z` has no effect.
    /// </summary>
    public static IEnumerator MoveToPosition(this Transform transform, Vector3 start, Vector3 to, float speed)
    {
        float t = 0.0f;
        bool moving = true;
        while (moving)
        {
            t += speed * Time.deltaTime;
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            if (transform == null)
                yield break;
            Vector3 tempPosition = start * (1.0f - t) + to * t;
            transform.position = new Vector3(tempPosition.x, tempPosition.y, start.z);
            yield return null;
        }
    }

    /// <summary>
    /// Reads both transforms' positions every frame, so the path follows targets that are moving.
    /// The move stops early if the mover or `to` is destroyed.
    /// </summary>
    public static IEnumerator MoveToPosition(this Transform transform, Transform start, Transform to, float speed, Vector3 toOffset)
    {
        float t = 0.0f;
        bool moving = true;
        while (moving)
        {
            t += speed * Time.deltaTime;
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            if (transform == null || to == null)
                yield break;
            Vector3 tempPosition = start.position * (1.0f - t) + (to.position + toOffset) * t;
            transform.position = new Vector3(tempPosition.x, tempPosition.y, start.position.z);
            yield return null;
        }
    }

    /// <summary>
    /// A fixed start with a live target: `to.position + toOffset` is re-read each frame, and z
    /// stays at start.z.
    /// </summary>
    public static IEnumerator MoveToPosition(this Transform transform, Vector3 start, Transform to, float speed, Vector3 toOffset)
    {
        float t = 0.0f;
        bool moving = true;
        while (moving)
        {
            t += speed * Time.deltaTime;
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            if (transform == null || to == null)
                yield break;
            Vector3 tempPosition = start * (1.0f - t) + (to.position + toOffset) * t;
            transform.position = new Vector3(tempPosition.x, tempPosition.y, start.z);
            yield return null;
        }
    }

    /// <summary>
    /// The destination is the current boss's HitPosition, fetched every frame through
    /// IngameController. The move ends early once there is no boss instance.
    /// </summary>
    public static IEnumerator MoveToBossHitPosition(this Transform transform, Vector3 start, float speed, Vector3 toOffset)
    {
        float t = 0.0f;
        bool moving = true;
        while (moving)
        {
            t += speed * Time.deltaTime;
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            // Checks for a boss before dereferencing it; without this the next line would throw
            // after the boss is removed.
            if (transform == null || IngameController.Instance.BossInstance == null)
                yield break;
            Vector3 to = IngameController.Instance.BossInstance.HitPosition;
            Vector3 tempPosition = start * (1.0f - t) + (to + toOffset) * t;
            transform.position = new Vector3(tempPosition.x, tempPosition.y, start.z);
            yield return null;
        }
    }

    /// <summary>
    /// Moves the transform relative to `target` while blending from startOffset to endoffset. The
    /// transform's own z is captured when the coroutine first runs, so the transform must exist at
    /// that point.
    /// </summary>
    public static IEnumerator MoveFromOffsetToOffsetIgnoringZ(this Transform transform, Vector2 startOffset, Vector2 endoffset, Transform target, float speed)
    {
        float t = 0.0f;
        bool moving = true;
        float z = transform.position.z;
        while (moving)
        {
            t += speed * Time.deltaTime;
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            if (transform == null || target == null)
                yield break;

            Vector2 offset = (1.0f - t) * startOffset + endoffset * t;
            Vector3 newPos = target.transform.position + new Vector3(offset.x, offset.y, z);
            // Overwrites z with the captured value, so neither the target's z nor the offset's z
            // ever moves the object.
            newPos.z = z;

            transform.position = newPos;
            yield return null;
        }
    }

    /// <summary>
    /// Like MoveToPosition with a live target, but the offset is 2D (z added as 0) and z is fixed
    /// to start.z. Only the mover is checked for null each frame.
    /// </summary>
    public static IEnumerator MoveToPositionIgnoringZ(this Transform transform, Vector3 start, Transform to, float speed, Vector2 toOffset)
    {
        float t = 0.0f;
        bool moving = true;
        float z = start.z;
        while (moving)
        {
            t += speed * Time.deltaTime;
            if (t >= 1.0f)
            {
                t = 1.0f;
                moving = false;
            }
            if (transform == null)
                yield break;
            Vector3 newPos = start * (1.0f - t) + (to.position + new Vector3(toOffset.x, toOffset.y, 0.0f)) * t;
            transform.position = new Vector3(newPos.x, newPos.y, z);
            yield return null;
        }
    }

    //Based on Knuth shuffle.
    public static void Shuffle<T>(this IList<T> list)
    {
        // Random.Range with ints excludes the max, so index i swaps with a position in [i,
        // count-1]. The last pass swaps an element with itself.
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            int random = UnityEngine.Random.Range(i, count);
            T temp = list[i];
            list[i] = list[random];
            list[random] = temp;
        }
    }

    /// <summary>
    /// Take a snapshot of a camera and return the generated image as a <see cref="Texture2D"/>.
    /// </summary>
    /// <param name="textureSize">Width and height of the texture, in pixels.</param>
    /// <returns>
    /// The snapshot as a <see cref="Texture2D"/>.
    /// </returns>
    public static Texture2D TakeSnapshot(this Camera cam, int textureSize = 512, RenderTextureFormat format = RenderTextureFormat.ARGB32)
    {
        // Get a temporary rendertexture to represent the snapshot.
        RenderTexture snapShot = RenderTexture.GetTemporary(textureSize, textureSize, 0, format);

        // Remember the current rendertexture, as we'll need to pop back to it later.
        RenderTexture oldRenderTexture = RenderTexture.active;
        // The camera's own target is saved too, so rendering into the snapshot does not
        // permanently redirect the camera.
        RenderTexture oldCamRenderTexture = cam.targetTexture;

        // Render what the camera sees, to the rendertexture.
        cam.targetTexture = snapShot;
        // Renders synchronously this call, instead of waiting for the camera's normal render in
        // the frame.
        cam.Render();
        
        // Restoring the camera before reading is fine, because ReadPixels reads from
        // RenderTexture.active, which is set next.
        cam.targetTexture = oldCamRenderTexture;
        // Change the active RenderTexture to the snapshot, and read from it.
        RenderTexture.active = snapShot;

        // Create a new Texture2D, set its filter mode, and read the pixel data from the current RenderTexture into it.
        Texture2D snapShotTexture = new Texture2D(snapShot.width, snapShot.height);
        // Point filtering keeps pixels sharp when the snapshot is scaled up.
        snapShotTexture.filterMode = FilterMode.Point;
        // Copies the square region from the active render texture into the new texture's CPU-side
        // pixel data.
        snapShotTexture.ReadPixels(new Rect(0f, 0f, snapShot.width, snapShot.height), 0, 0, false);
        // Apply uploads those pixels to the GPU. The caller owns the returned texture and must
        // destroy it when done.
        snapShotTexture.Apply();

        // Ok, we're done - go back to the old rendertexture.
        RenderTexture.active = oldRenderTexture;

        // Release the temporary rendertexture.
        RenderTexture.ReleaseTemporary(snapShot);

        // Return the screenshot.
        return snapShotTexture;
    }

    /// <summary>
    /// Works in the box's local frame: it clamps the point into the box and then pushes one
    /// coordinate onto the nearest face. A point outside the box is therefore projected onto the
    /// surface, and a point inside moves to its closest face.
    /// </summary>
    public static Vector3 ClosestPointOnSurface(BoxCollider collider, Vector3 to)
    {
        Transform t = collider.transform;
        // Cache the transform to the collider
        Vector3 v3 = t.InverseTransformPoint(to);
        //Transform it to the local point of the collider 
        v3 -= collider.center;
        //Make it local to the center of the collider 
        Vector3 sizediv2 = collider.size * 0.5f;
        // An axis already outside the box ends up clamped onto that face, which makes its face
        // distance below 0.
        Vector3 pointonSurface = new Vector3(Mathf.Clamp(v3.x, -sizediv2.x, sizediv2.x), Mathf.Clamp(v3.y, -sizediv2.y, sizediv2.y), Mathf.Clamp(v3.z, -sizediv2.z, sizediv2.z));
        //Make any axis that is out of the Collider's dimension share the value of the 
        //object's clamped value                     
        float xsqr = Mathf.Min(Mathf.Abs(sizediv2.x - pointonSurface.x), Mathf.Abs(-sizediv2.x - pointonSurface.x));
        //Calculate the distance the result would be, if the 'to' point was clamped to the closest edge of the from point            
        float ysqr = Mathf.Min(Mathf.Abs(sizediv2.y - pointonSurface.y), Mathf.Abs(-sizediv2.y - pointonSurface.y));
        // Each value is the distance from the clamped coordinate to the nearer face on that axis.
        // With half size (1,1,1) and local point (0.8,0.1,0), the values are 0.2, 0.9 and 1, so x
        // snaps to 1, giving (1,0.1,0).
        float zsqr = Mathf.Min(Mathf.Abs(sizediv2.z - pointonSurface.z), Mathf.Abs(-sizediv2.z - pointonSurface.z));
        // Strict comparisons mean that on a tie for the smallest value no axis is snapped.
        // Mathf.Sign returns 1 for 0, so a centered coordinate snaps to the positive face.
        if (xsqr < ysqr && xsqr < zsqr)
        {
            pointonSurface.x = Mathf.Sign(pointonSurface.x) * sizediv2.x;
        }
        //Based on the result of the calculations, snap the clamped value to the nearest edge
        else if (ysqr < xsqr && ysqr < zsqr)
        {
            pointonSurface.y = Mathf.Sign(pointonSurface.y) * sizediv2.y;
        }
        else if (zsqr < xsqr && zsqr < ysqr)
        {
            pointonSurface.z = Mathf.Sign(pointonSurface.z) * sizediv2.z;
        }
        // Adding the center back undoes the earlier subtraction before the point is converted to
        // world space.
        pointonSurface += collider.center;
        //Make it in world space again by adding the collider's center 
        return t.TransformPoint(pointonSurface);
        //Transform it back into world space from the transform's local space.                    
    }

    /// <summary>
    /// Does not consult the mesh. It projects the point onto the collider's local z = 0 plane and
    /// returns that in world space.
    /// </summary>
    public static Vector3 ClosestPointOnSurface(MeshCollider collider, Vector3 to)
    {
        Transform t = collider.transform;
        // Cache the transform to the collider
        Vector3 closestPoint = t.InverseTransformPoint(to);
        //Transform it to the local point of the collider 

        closestPoint.z = 0.0f;

        return t.TransformPoint(closestPoint);
        //Transform it back into world space from the transform's local space.                    
    }

    /**
	 * Play an animation on a skeleton animation, setting the variables shown.
	 */
    public static void PlayAnimation(this SkeletonAnimation animation, string animationName, bool loop = false, float fadeTime = 0.3f, float blend = 1f, float blendTime = 0f, float speed = 1f)
    {
        // A missing component, an empty name or an unknown clip all return silently without
        // touching the current track.
        if (animation == null || string.IsNullOrEmpty(animationName))
            return;
        Spine.Animation anim = animation.GetClip(animationName);
        if (anim == null)
            return;
        if (animation.IsPlaying(animationName))
            animation.Stop(animationName);

        // Always uses track 0, replacing whatever plays there.
        var newTrackEntry = animation.state.SetAnimation(0, anim, loop);
        // When both times are effectively zero, the mix is disabled and the link to the previous
        // entry is dropped. The new animation then snaps in with no crossfade.
        if (Mathf.Abs(fadeTime) < float.Epsilon && Mathf.Abs(blendTime) < float.Epsilon)
        {
            newTrackEntry.mixDuration = 0f;
            newTrackEntry.previous = null;
        }

        // TimeScale scales this entry only, so speed 2 plays the clip at double rate without
        // affecting other tracks.
        newTrackEntry.TimeScale = speed;  
    }

    /// <summary>
    /// UI variant. Its defaults differ: loop is true and fadeTime is 0, so a call with just a name
    /// snaps in a looping animation with no mix.
    /// </summary>
    public static void PlayAnimation(this SkeletonGraphic animation, string animationName, bool loop = true, float fadeTime = 0f, float blend = 1f, float blendTime = 0f, float speed = 1f)
    {
        if (animation == null || string.IsNullOrEmpty(animationName) || animation.SkeletonData == null)
            return;
        
        Spine.Animation anim = animation.SkeletonData.FindAnimation(animationName);
        if (anim == null)
            return;

        // Clearing track 0 when the same animation is already current makes SetAnimation restart
        // it from the beginning.
        if (animation.AnimationState.GetCurrent(0) != null && animation.AnimationState.GetCurrent(0).Animation.Name == animationName)
        {
            animation.AnimationState.ClearTrack(0);
        }

        var newTrackEntry = animation.AnimationState.SetAnimation(0, anim, loop);
        if (Mathf.Abs(fadeTime) < float.Epsilon && Mathf.Abs(blendTime) < float.Epsilon)
        {
            newTrackEntry.mixDuration = 0f;
            newTrackEntry.previous = null;
        }

        newTrackEntry.TimeScale = speed;

        // A zero-length update applies the new pose immediately, so the graphic does not show the
        // old pose for a frame.
        animation.Update(0f);
    }

    /// <summary>
    /// Only track 0 is inspected, and the comparison uses the current entry's string form against
    /// the given name.
    /// </summary>
    public static bool IsPlayingAnimation(this SkeletonGraphic animation, string animationName)
    {
        if (animation.AnimationState == null)
            return false;
        var c = animation.AnimationState.GetCurrent(0);
        return c != null
               && c.ToString().Equals(animationName);
    }

    /**
	 * Play an animation on a skeleton animation, setting the variables shown.
	 */
    public static void PlayAnimationOnRandomFrame(this SkeletonAnimation animation, string animationName, bool loop, float fadeTime = 0.3f, float blend = 1f, float blendTime = 0f, float speed = 1f)
    {
        // Same flow as PlayAnimation, but the track entry comes from SetAnimationOnRandomFrame,
        // and loop must be passed explicitly.
        if (animation == null || string.IsNullOrEmpty(animationName))
            return;
        Spine.Animation anim = animation.GetClip(animationName);
        if (anim == null)
            return;
        if (animation.IsPlaying(animationName))
            animation.Stop(animationName);
        var newTrackEntry = animation.state.SetAnimationOnRandomFrame(0, anim, loop);
        if (Mathf.Abs(fadeTime) < float.Epsilon && Mathf.Abs(blendTime) < float.Epsilon)
        {
            newTrackEntry.mixDuration = 0f;
            newTrackEntry.previous = null;
        }

        newTrackEntry.TimeScale = speed;
    }

    /// <summary>
    /// Makes the transform a sibling of groundTransform. The parent setter keeps the world pose, so
    /// the object does not jump.
    /// </summary>
    public static void StickToGround(Transform transform, Transform groundTransform)
    {
        transform.parent = groundTransform.parent;
    }

    /// <summary>
    /// Unclamped, unlike Mathf.Lerp: a1 0, a2 10 and amount 1.5 give 15.
    /// </summary>
    public static float Lerp(float a1, float a2, float amount)
    {
        float relativeAmount = a1 + (a2 - a1) * amount;
        return relativeAmount;
    }

    public static int SafeConvertStringToInt(string str)
    {
        int returnedInt;
        // Null, malformed or out-of-range text all yield 0, so a real 0 cannot be told apart from
        // a failure. Parsing uses the current culture.
        if (!int.TryParse(str, out returnedInt))
            returnedInt = 0;
        return returnedInt;
    }

    public static float SafeConvertStringToFloat(string str)
    {
        float returnedFloat;
        // Culture-sensitive, like the int version: whether "1,5" parses depends on the current
        // culture's decimal separator. Failure returns 0.
        if (!float.TryParse(str, out returnedFloat))
            returnedFloat = 0f;
        return returnedFloat;
    }

    /// <summary>
    /// Convenience overload that discards the success flag.
    /// </summary>
    public static T StringToEnum<T>(string s, T valueOnFailure = default(T), bool ignoreCase = true)
    {
        bool unusedParseSuccessBool;
        return StringToEnum<T>(s, out unusedParseSuccessBool, valueOnFailure, ignoreCase);
    }
    /**
	 * Safe call to parse an enum from string.
	 * \param T the enum to parse to.
	 * \param s the string to parse.
	 * \param valueOnFailure the value to return if parsing fails.
	 */
    public static T StringToEnum<T>(string s, out bool parseSuccesfull, T valueOnFailure = default(T), bool ignoreCase = true)
    {
        try
        {
            // Enum.Parse also accepts numeric strings, so "5" succeeds even without a named member
            // 5. A T that is not an enum throws ArgumentException, which lands in the catch.
            T temp = (T)Enum.Parse(typeof(T), s, ignoreCase);
            parseSuccesfull = true;
            return temp;
        }
        catch (ArgumentException)
        {
            // Null input raises ArgumentNullException, a subclass of ArgumentException, so it is
            // also logged and mapped to valueOnFailure.
            Logger.Error("Failed to parse string " + s + " to enum " + typeof(T));
            parseSuccesfull = false;
            return valueOnFailure;
        }
        catch (OverflowException)
        {
            Logger.Error("Failed to parse string " + s + " to enum " + typeof(T));
            parseSuccesfull = false;
            return valueOnFailure;
        }
    }

    public static DateTime GetNextWeekday(DateTime start, DayOfWeek day)
    {
        //make sure we just add at least one day in case start is already the day we are looking for
        start = start.AddDays(1);

        // The (... + 7) % 7 ensures we end up with a value in the range [0, 6]
        int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
        // Worked example: from a Monday looking for Monday, start becomes Tuesday, and (1 - 2 + 7)
        // % 7 = 6 lands on the following Monday. Looking for Wednesday instead gives 1 day, so
        // Wednesday. The time of day is kept.
        return start.AddDays(daysToAdd);
    }

    /// <summary>
    /// Epoch for ConvertDateTimeToTimestamp. Its Kind is Unspecified, and DateTime subtraction
    /// ignores Kind, so callers must pass time in the same reference as this value.
    /// </summary>
    private static DateTime baseTime = new DateTime(1970, 1, 1);
    public static int ConvertDateTimeToTimestamp(DateTime time)
    {
        // The cast truncates fractional seconds toward zero.
        return (int)(time - baseTime).TotalSeconds;
    }

    /// <summary>
    /// The locals are captured before reparenting, because the parent setter keeps world pose by
    /// rewriting the locals. Restoring them afterward keeps the child's old local values relative
    /// to the new parent.
    /// </summary>
    public static void SetParentTransformNegatingLocalTransformChanges(Transform parent, Transform child)
    {
        Vector3 childScale = child.localScale;
        Vector3 childPos = child.localPosition;
        Quaternion childRot = child.localRotation;

        child.parent = parent;
        child.localRotation = childRot;
        child.localScale = childScale;
        child.localPosition = childPos;
    }

    public static GameObject ReplaceObjectWithInstanceFromPrototype(GameObject objectToDestroy, GameObject prototypeToUse)
    {
        if (objectToDestroy == null)
            return null;
        Transform t = objectToDestroy.transform;
        Transform parent = t.parent;
        bool activeSelf = objectToDestroy.activeSelf;
        // The new object is placed at the old one's world position and rotation. The parent is
        // assigned afterward, keeping that world placement.
        GameObject instance = UnityEngine.Object.Instantiate(prototypeToUse, t.position, t.rotation) as GameObject;
        if (instance != null)
        {
            instance.transform.parent = parent;
            instance.SetActive(activeSelf);
            // Copying the prototype's name drops the "(Clone)" suffix that Instantiate adds.
            instance.name = prototypeToUse.name;
        }
        // The original is destroyed even if instantiation produced nothing; Unity performs the
        // destroy at the end of the frame.
        UnityEngine.GameObject.Destroy(objectToDestroy);
        return instance;
    }

    /// <summary>
    /// Null and empty lists both return default(T); otherwise each index is equally likely, since
    /// the int Range max is exclusive.
    /// </summary>
    public static T GetRandomEntryFromList<T>(this IList<T> list)
    {
        if (list == null)
            return default(T);
        if (list.Count == 0)
            return default(T);
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Lazy creation: an existing instance is returned untouched, and a new one is created only
    /// when none exists and a prototype is given. The new instance keeps its prefab-local pose
    /// under parent.
    /// </summary>
    public static GameObject InstantiatePrototypeAsChild(GameObject proto, GameObject instance, GameObject parent)
    {
        if (instance == null && proto != null)
        {
            instance = UnityEngine.Object.Instantiate(proto) as GameObject;
            if (instance != null && parent)
                UtilityFunctions.SetParentTransformNegatingLocalTransformChanges(parent.transform, instance.transform);
        }
        return instance;
    }

    public static Transform FindChildRecursive(this Transform parent, string name)
    {
        // Includes inactive objects and the parent itself. The first name match in the returned
        // order wins, and null means no match.
        Transform[] transforms = parent.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in transforms)
        {
            if (!child.name.Equals(name))
                continue;
            return child;
        }
        return null;
    }

    /// <summary>
    /// Recurses to the root, giving a path such as "Root/Arm/Hand".
    /// </summary>
    public static string GetFullName(this Transform transform)
    {
        if (transform.parent != null)
        {
            return transform.parent.GetFullName() + "/" + transform.name;
        }
        return transform.name;
    }

    /// <summary>
    /// Transforms all eight corners and re-encloses them, so a rotated box yields its axis-aligned
    /// hull. A unit cube rotated 45° about y grows to about 1.414 wide in x and z.
    /// </summary>
    public static Bounds TransformBoundsWithTransform(this Bounds bounds, Transform tr)
    {
        Vector3[] corners = UtilityFunctions.GetBoundsCorners(bounds);
        for (int i = 0; i < corners.Length; ++i)
        {
            corners[i] = tr.TransformPoint(corners[i]);
        }

        // Starting from the first corner with zero size avoids including the origin in the
        // enclosure.
        Bounds newBounds = new Bounds(corners[0], Vector3.zero);
        for (int i = 1; i < corners.Length; ++i)
        {
            newBounds.Encapsulate(corners[i]);
        }
        
        return newBounds;
    }

    /// <summary>
    /// Same corner-hull approach, converting from world into tr's local space.
    /// </summary>
    public static Bounds InverseTransformBoundsWithTransform(this Bounds bounds, Transform tr)
    {
        Vector3[] corners = UtilityFunctions.GetBoundsCorners(bounds);
        for (int i = 0; i < corners.Length; ++i)
        {
            corners[i] = tr.InverseTransformPoint(corners[i]);
        }

        Bounds newBounds = new Bounds(corners[0], Vector3.zero);
        for (int i = 1; i < corners.Length; ++i)
        {
            newBounds.Encapsulate(corners[i]);
        }

        return newBounds;
    }

    /// <summary>
    /// Corners 0–3 lie on the -z face and 4–7 on the +z face, in the same x/y order: (-,-), (+,-),
    /// (+,+), (-,+).
    /// </summary>
    public static Vector3[] GetBoundsCorners(Bounds b)
    {
        Vector3[] corners = new Vector3[8];
        corners[0] = b.center - b.extents;
        corners[1] = b.center + new Vector3(b.extents.x, -b.extents.y, -b.extents.z);
        corners[2] = b.center + new Vector3(b.extents.x, b.extents.y, -b.extents.z);
        corners[3] = b.center + new Vector3(-b.extents.x, b.extents.y, -b.extents.z);
        corners[4] = b.center + new Vector3(-b.extents.x, -b.extents.y, b.extents.z);
        corners[5] = b.center + new Vector3(b.extents.x, -b.extents.y, b.extents.z);
        corners[6] = b.center + b.extents;
        corners[7] = b.center + new Vector3(-b.extents.x, b.extents.y, b.extents.z);

        return corners;
    }

    /// <summary>
    /// Copies local values, so the two match in world space only if they share a parent.
    /// </summary>
    public static void CopyTransform(Transform from, Transform to)
    {
        to.localPosition = from.localPosition;
        to.localRotation = from.localRotation;
        to.localScale = from.localScale;
    }

    /// <summary>
    /// World position and rotation only; scale is not copied.
    /// </summary>
    public static void CopyTransformWorld(Transform from, Transform to)
    {
        to.position = from.position;
        to.rotation = from.rotation;
    }

    public static void CopyTransformWorldInRespawnsInfoList(Vector3 position, Quaternion rotation, Transform to)
    {
        to.position = position;
        to.rotation = rotation;
    }

    public static void MakeTransformIdentity(this Transform tm)
    {
        tm.localPosition = Vector3.zero;
        tm.localRotation = Quaternion.identity;
        tm.localScale = Vector3.one;
    }

    /// <summary>
    /// Vector2.Angle is unsigned (0–180). The sign comes from the 2D cross product, so (1,0) to
    /// (0,1) gives +90 and the reverse gives -90. Mathf.Sign(0) is 1, so collinear vectors return a
    /// positive angle.
    /// </summary>
    public static float GetSignedAngle(this Vector2 v1, Vector2 v2)
    {
        float a = Vector2.Angle(v1, v2);
        float s = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
        return s * a;
    }

    /// <summary>
    /// The sign is positive when the cross product of v1 and v2 points the same way as basedOn.
    /// </summary>
    public static float GetSignedAngle(this Vector3 v1, Vector3 v2, Vector3 basedOn)
    {
        float a = Vector3.Angle(v1, v2);
        float s = Mathf.Sign(Vector3.Dot(basedOn, Vector3.Cross(v1, v2)));
        return s * a;
    }

    /// <summary>
    /// y is the distance at which range.y fills the camera's vertical field of view; x is the
    /// distance at which range.x fills the horizontal one. With fov 90 and range (10,10), y = 5; at
    /// aspect 2, x = 5 / 2 / 1 = 2.5.
    /// </summary>
    public static Vector2 CalculateDistanceFromCameraToSeeRange(Camera camera, Vector2 range)
    {
        float fov = (camera.fieldOfView * Mathf.PI) / 180.0f;
        float distanceFromCamera = Mathf.Abs( (range.y * 0.5f) / Mathf.Tan(fov * 0.5f));


        float distanceX = distanceFromCamera / camera.aspect / (range.y / range.x);
        return new Vector2(distanceX, distanceFromCamera);
    }

    public static Vector2 InterpolateFromHermiteCurve(Vector2 p1, Vector2 t1, Vector2 p2, Vector2 t2, float t)
    {
        // Cubic Hermite basis: at t = 0 only bP1 is 1, giving p1; at t = 1 only bP2 is 1, giving
        // p2. t1 and t2 are the end tangents, and t outside [0,1] extrapolates.
        float bP1 = 2.0f * Mathf.Pow(t, 3.0f) - 3.0f * Mathf.Pow(t, 2.0f) + 1.0f;
        float bP2 = -2.0f * Mathf.Pow(t, 3.0f) + 3.0f * Mathf.Pow(t, 2.0f);
        float bT1 = Mathf.Pow(t, 3.0f) - 2.0f * Mathf.Pow(t, 2.0f) + t;
        float bT2 = Mathf.Pow(t, 3.0f) - Mathf.Pow(t, 2.0f);

        Vector2 posInCurve = bP1 * p1 + bP2 * p2 + bT1 * t1 + bT2 * t2;
        return posInCurve;
    }

    public static Vector3 InterpolateFromHermiteCurve(Vector3 p1, Vector3 t1, Vector3 p2, Vector3 t2, float t)
    {
        float bP1 = 2.0f * Mathf.Pow(t, 3.0f) - 3.0f * Mathf.Pow(t, 2.0f) + 1.0f;
        float bP2 = -2.0f * Mathf.Pow(t, 3.0f) + 3.0f * Mathf.Pow(t, 2.0f);
        float bT1 = Mathf.Pow(t, 3.0f) - 2.0f * Mathf.Pow(t, 2.0f) + t;
        float bT2 = Mathf.Pow(t, 3.0f) - Mathf.Pow(t, 2.0f);

        Vector3 posInCurve = bP1 * p1 + bP2 * p2 + bT1 * t1 + bT2 * t2;
        return posInCurve;
    }

    public static Vector3 InterpolateFromCatmullRomSpline(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
    {
        // Passes through p2 at t = 0 and p3 at t = 1, while p1 and p4 shape the tangents.
        // Substituting t = 1 cancels every term except 2·p3.
        return 0.5f * (2.0f * p2 + (-p1 + p3) * t + (2.0f * p1 - 5.0f * p2 + 4.0f * p3 - p4) * Mathf.Pow(t, 2.0f) + (-p1 + 3.0f * p2 - 3.0f * p3 + p4) * Mathf.Pow(t, 3.0f));
    }

    public static Vector3 CatmullRomTangent(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
    {
        // Derivative of the spline above with respect to t; at t = 0 it is 0.5·(p3 - p1).
        return 0.5f * ((-p1 + p3) + 2.0f * (2.0f * p1 - 5.0f * p2 + 4.0f * p3 - p4) * t + 3.0f * (-p1 + 3.0f * p2 - 3.0f * p3 + p4) * Mathf.Pow(t, 2.0f));
    }

    public static Vector2 InterpolateFromCatmullRomSpline(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, float t)
    {
        return 0.5f * (2.0f * p2 + (-p1 + p3) * t + (2.0f * p1 - 5.0f * p2 + 4.0f * p3 - p4) * Mathf.Pow(t, 2.0f) + (-p1 + 3.0f * p2 - 3.0f * p3 + p4) * Mathf.Pow(t, 3.0f));
    }

    public static Vector2 CatmullRomTangent(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, float t)
    {
        return 0.5f * ((-p1 + p3) + 2.0f * (2.0f * p1 - 5.0f * p2 + 4.0f * p3 - p4) * t + 3.0f * (-p1 + 3.0f * p2 - 3.0f * p3 + p4) * Mathf.Pow(t, 2.0f));
    }

    /// <summary>
    /// Ends fadeTime seconds before the clip's end, or as soon as it stops playing, so a following
    /// crossfade can overlap the tail. It returns at once if the clip is not playing when started.
    /// </summary>
    public static IEnumerator WaitforAnimationToFinish(this UnityEngine.Animation animation, string animationName, float fadeTime = 0.3f)
    {
        if (animation == null)
            yield break;
        if (!animation.IsPlaying(animationName))
            yield break;
        while (true)
        {
            UnityEngine.AnimationState state = animation[animationName];
            if (state.time >= state.length - fadeTime || !animation.IsPlaying(animationName))
            {
                yield break;
            }
            yield return null;
        }
    }

    public static void SampleAnimationOneFrameWithNormalizedTime(this UnityEngine.Animation anim, AnimationClip animationClip, float time)
    {
        // Play enables the clip's state so Sample applies it. Setting normalizedTime (0 start, 1
        // end) then Sample poses the object, and Stop leaves that pose without continuing
        // playback.
        anim.Play(animationClip.name);
        anim[animationClip.name].normalizedTime = time;
        anim.Sample();
        anim.Stop(animationClip.name);
    }

    /// <summary>
    /// Polls isPlaying each frame. A looping system keeps playing, so this waits until something
    /// else stops it.
    /// </summary>
    public static IEnumerator WaitforParticlesToFinish(this ParticleSystem particles)
    {
        if (particles == null)
            yield break;
        while (true)
        {
            if (!particles.isPlaying)
            {
                yield break;
            }
            yield return null;
        }
    }

    public static Vector3 GetPlaneRayIntersection(Vector3 normal, Vector3 point, Ray ray)
    {
        Plane plane = new Plane(normal, point);
        float rayDistance;
        // Raycast reports false for a ray parallel to or pointing away from the plane. Resetting
        // the distance to 0 makes both cases return the ray origin.
        if (!plane.Raycast(ray, out rayDistance))
            rayDistance = 0f;
        return ray.origin + ray.direction * rayDistance;
    }

    public static bool IsReferenceNull(System.Object reference)
    {
        // The `==` here compares references on System.Object, which misses destroyed Unity
        // objects. The overridden Equals(null) on UnityEngine.Object reports those as null too.
        return reference == null || reference.Equals(null);
    }
    public static bool IsNull(this System.Object reference)
    {
        // Extension form of IsReferenceNull with the same check; it can be called on a null
        // reference, since extension methods are static calls.
        return reference == null || reference.Equals(null);
    }
}
