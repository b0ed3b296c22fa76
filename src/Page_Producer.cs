/*
 * Static page whose only behaviour is closing when the cancel input is pressed.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class Page_Producer : ContentPage
{
    protected override void Init()
    {
        base.Init();

    }

    private void Update()
    {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            AppUI.GetWindow<PagesWindow>().ClosePage();
        }
    }
}
