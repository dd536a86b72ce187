/*
 * Spine skeleton animator exposing its Skeleton and three bone-update events, each handed the
 * animation that raised it, plus LateUpdate.
 */
using Spine;

public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);

public interface ISkeletonAnimation {
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;

    void LateUpdate ();
    Skeleton Skeleton { get; }

}
