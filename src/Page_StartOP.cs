/*
 * Hides the shared UI back and loads the "startop" scene on init, and shows the UI back again when
 * the page is freed.
 */
using UnityEngine;
using Lemon;
using UnityEngine.SceneManagement;
using Assets.Scripts.Model.Logic;

public class Page_StartOP : ContentPage {

    protected override void Init() {
        base.Init();

        AppUI.Instance.UIBack.SetActive(false);
        SceneManager.LoadScene("startop");
    }

    protected override void Free() {
        base.Free();
        AppUI.Instance.UIBack.SetActive(true);
    }
}
