/*
 * Serializable region record: a name key plus three integer fields.
 */
using System;

[Serializable]
public struct LevelRegionData {
    public string nameKey;
    public int 关卡数;
    public int 开启普通星星数量;
    public int 开启困难星星数量;
}
