/*
 * Time layer ids 0 to 7, one for each entity category from Player to Camera.
 */
using UnityEngine;

public enum TimeLayer {
    Player = 0,
    PlayerSideCompanion = 1,
    Boss = 2,
    BossSideCompanion = 3,
    Enemy = 4,
    Platform = 5,
    BackGround = 6,
    Camera = 7,
}
