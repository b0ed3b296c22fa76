/*
 * Component with an empty Start and no other behaviour.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class MovePlatform : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
}
