using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// Holds a reference to a player object. It has no behaviour of its own.
/// </summary>
public class CharUICtr : MonoBehaviour
{
    public GameObject PlayerObject;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
