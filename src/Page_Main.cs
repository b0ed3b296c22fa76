/*
 * Title screen. Init shows the white backdrop and start effect, hides the gate weather object,
 * marks the UI as open, runs the game and logs the login. When IsNewOpen is set, any key pressed
 * after four seconds reveals and focuses the menu. Free clears the UI-open flag and hides the
 * effect.
 */
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine; 

/// <summary>
/// 页面
/// </summary>
public class Page_Main : ContentPage
{    
    public GameObject UIStartEffectObj; // 加载完游戏后出现的背景图动画效果
    public GameObject ProcessAnyKeyObj;
    public Control_PressToMove MenuObj; // 菜单列表

    /// <summary>
    /// Stays false until CanPressKey runs. It is cleared on the first key press, so the menu is
    /// revealed only once per delay.
    /// </summary>
    private bool canPressKey;

    protected override void Init()
    {
        base.Init();
        AppUI.Instance.UIBack.gameObject.SetActive(true);//打开白色背景
        UIStartEffectObj.gameObject.SetActive(true);
        //获取当前主界面的背景动画玻璃门对象
        var gateWeatherObj = LWeather.GetGateWeatherObj();
        if (gateWeatherObj)
        {
            gateWeatherObj.SetActive(false);
        }
        
        LGame.IsUIOpen = true;  // 确定当前游戏现阶段不处于移动状态
        LGame.Run();
        LOperationalInfo.Operating("login", "steam", "succeed");

        // When IsNewOpen is false the flag is never set, so any key does nothing.
        if (IsNewOpen)
            this.Invoke("CanPressKey", 4f);
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    protected override void Free()
    {
        LGame.IsUIOpen = false; // 确定当前游戏现阶段不处于移动状态
        UIStartEffectObj.gameObject.SetActive(false);
        base.Free();
    }

    private void Update()
    {
        //按任意键跳过
        if (canPressKey && Input.anyKeyDown)
        {
            canPressKey = false;
            MenuObj.gameObject.SetActive(true);
            ProcessAnyKeyObj.gameObject.SetActive(false);
            MenuObj.SetFocus(true);
        }
    }

    private void CanPressKey()
    {
        canPressKey = true;
    }

    private void ExitPage()//控制动画跳过
    {
        UIStartEffectObj.gameObject.SetActive(false);
        canPressKey = false;
    }

    private void OnEnable()
    {
        // The start effect is placed at x −10000 when enabled and at x 10000 when disabled, with y
        // 0.92 both times.
        UIStartEffectObj.transform.localPosition = new Vector3(-10000, 0.92f, 0);
    }

    /// <summary>
    /// UI界面关闭
    /// </summary>
    private void OnDisable()
    {
        UIStartEffectObj.transform.localPosition = new Vector3(10000, 0.92f, 0);
    }

    private void EnterTheGame()
    {
        // Enters the "Silent_Creek" gate with the default arguments.
        LMapStatus.EnterGate("Silent_Creek");
    }

}
