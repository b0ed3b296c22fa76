/*
 * Shows a pass screen that returns to Page_Main on any key press.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// 页面
/// </summary>
public class Page_GamePass : ContentPage
{
    protected override void Init()
    {
        base.Init();
    }
    protected override void Free()
    {
        base.Free();
    }
    private void Update()
    {
        if (Input.anyKeyDown)
        {
            AppUI.GetWindow<PagesWindow>().ShowPage("Page_Main");
        }
    }
}
