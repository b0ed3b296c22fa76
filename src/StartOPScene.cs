/*
 * Opening sequence that ends after 30 seconds through a scheduled Invoke, or as soon as the enter
 * input is pressed. It then hides SkipTips and enters a starting gate chosen by the global ReStart
 * status flag.
 */
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

public class StartOPScene : MonoBehaviour
{
    public GameObject SkipTips;
    // Use this for initialization
    void Start()
    {
        Invoke("OnComplated", 30);
    }

    // Update is called once per frame
    void Update()
    {
        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down, true))
        {
            // Deactivating the object stops further Updates, and CancelInvoke drops the pending
            // timed call, so OnComplated runs only once.
            gameObject.SetActive(false);
            CancelInvoke();
            OnComplated();
        }
    }


    public void OnComplated()
    {
        SkipTips.gameObject.SetActive(false);
        if (SingletonBase<StatusManager>.Instance.GStatus.ReStart)
        {
            LMapStatus.EnterGate("StarRiver town", Vector3.zero, null, false, false);
        }
        else
        {
            LMapStatus.EnterGate("Silent_Creek", Vector3.zero, null, false, false);
        }
    }
}
