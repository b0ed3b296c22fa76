/*
 * Holds a public taken flag for other code; its per-frame update only returns early while the game
 * is stopped.
 */
using UnityEngine;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class ChairObj : MonoBehaviour
{
    //转椅是否已经被使用
    public bool IsBeTaken = false;

    void Start()
    {

    }

    void Update()
    {
        //游戏暂停，角色进入死亡状态之后，都不允许调用
        if (LGame.IsStop == true)
        {
            return;
        }
    }
}
