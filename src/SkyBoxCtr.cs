using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;

/// <summary>
/// 天空盒旋转控制器
/// </summary>
public class SkyBoxCtr : MonoBehaviour
{
    //当前旋转度
    private float CurrentRotation;
    public float Frequency = 0.002f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
        // Rotation advances per frame, not per second, so the speed depends on frame rate. It
        // wraps to 0 after 360.
        CurrentRotation += Frequency;
        if(CurrentRotation > 360)
        {
            CurrentRotation = 0;
        }
        RenderSettings.skybox.SetFloat("_Rotation", CurrentRotation);
    }
}
