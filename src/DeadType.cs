using UnityEngine;

/// <summary>
/// Starts at 1; an unset field holds 0, which no member names.
/// </summary>
public enum DeadType
{
    Normal = 1, // 普通死亡
    Frozen = 2, // 冰冻
    Burn = 3,   // 燃烧
}
