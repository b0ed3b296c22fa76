/*
 * Component with an empty Start; Update only returns early when stopped.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class TreasureChestObj : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (LGame.IsStop)
            return;
    }

}
