/*
 * Stores a map block's corner points and, on Start, replaces BlockName with its LLanguageInfo
 * lookup value.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class MapBlockCtr : MonoBehaviour
{
    public string BlockName;
    public Vector2 LeftBottom;
    public Vector2 RightTop;

    // Use this for initialization
    public void Start()
    {
        BlockName = LLanguageInfo.GetValue(BlockName);
    }
}
