/*
 * Watches for the UI enter key while the game isn't stopped, and provides a coroutine that loads a
 * scene in the background while reporting its progress as a percentage.
 */
using System.Collections;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GO : MonoBehaviour
{
    public GameObject m_DataObj;
    private bool cango = true;

    // Use this for initialization
    void Start()
    {
        m_DataObj = GameObject.Find("StartSceneUIMgr");
        if (m_DataObj == null)
        {
            Debug.Log("No DataObj For Button CallBacks");
        }   
    }

    void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }
        if (InputManager.HaveInput(InputCode.UIEnter, KeyPressType.Down, true) && cango)
        {
            // The flag latches: after the first press it stays false, because nothing shown sets
            // it back to true.
            cango = false;
        }
    }

    IEnumerator StartLoading(string s)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(s);
        // Holding activation keeps the loaded scene from replacing the current one until the loop
        // below has reported 100.
        op.allowSceneActivation = false;

        // While activation is held, Unity's progress stops at 0.9, so the loop waits for that
        // value rather than 1; progress 0.45 reports 45.
        while (op.progress < 0.9f)
        {
            SetLoadingPercentage(op.progress * 100);

            yield return new WaitForEndOfFrame();
        }
        SetLoadingPercentage(100);
        yield return new WaitForEndOfFrame();
        op.allowSceneActivation = true;
    }

    void SetLoadingPercentage(float number)
    {

    }
}
