using UnityEngine;
/// <summary>
/// Starts at 1; 0 names no use type.
/// </summary>
[System.Serializable]
public enum PropUseType
{
    /// <summary>
    ///  材料
    /// /// </summary>
     Materials = 1,
    /// <summary>
    /// 药物
    /// /// </summary>
    Medicine = 2,
    /// <summary>
    /// 其他
    /// /// </summary>
    Others = 3,
}
