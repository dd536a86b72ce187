/// <summary>
/// Kinds of in-game collectables; implicit values run from Diamond = 0 to Lolipop = 14, so
/// inserting a member shifts every later value.
/// </summary>
public enum IngameCollectables {
    Diamond,
    Gem,
    Destruction,
    Enemy,
    RunningMountCollectable,
    FlyingMountCollectable,
    ItemMountCollectable,
    BossHitWeapon,
    AddDamageCollectable,
    ReduceDamageCollectable,
    NoDoubleJumping,
    Silent,
    ThunderBolt,
    AdditionDiamond,
    Lolipop,
}
