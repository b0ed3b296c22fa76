/*
 * Copies Time.time into the global shader float "unityTime" once per frame, after all Update
 * calls.
 */
using UnityEngine;

public class TCP2_ShaderUpdateUnityTime : MonoBehaviour
{
    void LateUpdate()
    {
        Shader.SetGlobalFloat("unityTime", Time.time);
    }
}
