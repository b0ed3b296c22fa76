/*
 * Base component whose IsEnable flag follows Unity's enable and disable callbacks; UpdateMe is an
 * empty virtual hook.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class MonoBehaviourBase : MonoBehaviour
{
    public bool IsEnable = true;

    public virtual void UpdateMe()
    {
    }

    public virtual void OnEnable()
    {
        IsEnable = true;
    }

    public virtual void OnDisable()
    {
        IsEnable = false;
    }
}
