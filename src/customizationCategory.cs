/// <summary>
/// Byte-backed customization slots, with values from 0 (Head) through 4 (Foot).
/// </summary>
public enum customizationCategory : byte {
    Head = 0,
    Body = 1,
    Back = 2,
    Hand = 3,
    Foot = 4
}
