/// <summary>
/// Numbers sit in ResourceType's consumable group so a ResourceType value converts straight to its
/// consumable (see ConsumablesStorage.SetConsumableCountFromResource); 0x01 is ResourceType.CONSUMABLES.
/// </summary>
public enum ConsumableType {
    dashBoostConsumable = (int)ResourceTypeGroup.ConsumableType + 0x02,
    deathDashBoostConsumable = (int)ResourceTypeGroup.ConsumableType + 0x03,
    shieldBoostConsumable = (int)ResourceTypeGroup.ConsumableType + 0x04,
    cardBoostConsumable = (int)ResourceTypeGroup.ConsumableType + 0x05,
    attackBossBoostConsumable = (int)ResourceTypeGroup.ConsumableType + 0x06,
    damageBoostConsumable = (int)ResourceTypeGroup.ConsumableType + 0x07,
}
