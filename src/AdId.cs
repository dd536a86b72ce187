/// <summary>
/// The places in the game that show an advertisement; each has a row in the advertisements table.
/// </summary>
public enum AdId
{
    openGemShop,
    signin,
    resurrect,
    noResurrect,
    adShop1,
    adShop2,
    adShop3,
}
