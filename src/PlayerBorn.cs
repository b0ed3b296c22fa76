using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

/// <summary>
/// Holds only the prefab name for other code to read; it has no behaviour of its own.
/// </summary>
public class PlayerBorn : MonoBehaviour
{
    public string m_PlayerPrefab = "Default";

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;
    }
}
