/*
 * Invitation-code screen: the check button passes the entered code and m_ViewMode to
 * ShareCtr.BeginCheckCode, and Update polls that model's CheckState each frame to show a status
 * message. On success it waits until m_StandingTime exceeds m_MaxStandingTime, then disables
 * itself and loads the Logo_fh scene.
 */
using Lemon;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.InstanceModel;
using UnityEngine.SceneManagement;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Controller;

public class LaunchScene : MonoBehaviour
{

    #region 界面控件
    public Text ErrMsg;

    public Button BtnCheck;
    public InputField IptYQCode;
    #endregion

    #region 字段

    SerialNumberInstanceModel m_ViewMode = new SerialNumberInstanceModel();

    public float m_MaxStandingTime = 1.0f;
    float m_StandingTime = 0.0f;
    #endregion
    // Use this for initialization
    void Start()
    {
        // The click handler is attached through EventListener rather than the Button's own
        // onClick.
        EventListener.Get(BtnCheck.gameObject).onClick = OnBtnCheckClicked;
    }

    void OnBtnCheckClicked(GameObject sender)
    {
        // Empty input only shows a prompt, and no check is started.
        if (string.IsNullOrEmpty(IptYQCode.text))
        {
            ErrMsg.text = "请输入邀请码！";
            return;
        }
        ShareCtr.BeginCheckCode(this, m_ViewMode, IptYQCode.text);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer counts from the first Update of this component, not from the moment of
        // success, so a slow check can load the next scene as soon as it succeeds.
        m_StandingTime += Time.deltaTime;

        // While loading, the current message is left as it is.
        if (m_ViewMode.CheckState == SerialNumberCheckState.Loading)
        {
            return;
        }

        if (m_ViewMode.CheckState == SerialNumberCheckState.Checking)
        {
            ErrMsg.text = "开始验证邀请码......";
            return;
        }
        if (m_ViewMode.CheckState == SerialNumberCheckState.NetError)
        {
            ErrMsg.text = "网络错误，请检查网络!";
            return;
        }
        if (m_ViewMode.CheckState == SerialNumberCheckState.CheckError)
        {
            ErrMsg.text = "邀请码不正确!";
            return;
        }

        if (m_ViewMode.CheckState == SerialNumberCheckState.Succeed)
        {
            ErrMsg.text = "验证成功!";
            if (m_StandingTime > m_MaxStandingTime)
            {
                // Disabling first stops Update, so the scene load is requested only once.
                this.enabled = false;
                SceneManager.LoadScene("Logo_fh");
            }
            return;
        }

    }

}
