/*
 * Handles leaving play after a game over: OpenStartUI loads the StartScenUI scene by name, and
 * CoroutineLoadEnter waits 0.3 seconds before entering a stage through LMapStatus.EnterGate.
 * Start, Update and OpenGameOver have empty bodies, so the two private helpers are the working
 * parts.
 */
using Assets.Scripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;
using Lemon;
using UnityEngine.SceneManagement;

public class GameOverCtr : MonoBehaviour
{
    public bool IsPassDlcLevel = false;

    private bool IsClicked;
    private GameObject Continue; //继续
    private GameObject ReturnMain; //回到主菜单
    private GameObject ReStart; //重新开始
    private float TimeDeltay = 0;

    GameObject SelectSaveDataPanel;
    GameObject FailurePanel;//失败提示框
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OpenStartUI()
    {
        SceneManager.LoadScene("StartScenUI");

    }
    /// <summary>
    /// 结束游戏
    /// </summary>
    public static void OpenGameOver(bool isPassDLC = false)
    {
    }

    /// <summary>
    /// Only stageName and statusID are passed on; the gate is entered at Vector3.zero with both
    /// flags false, and the 0.3 second wait uses scaled time.
    /// </summary>
    private System.Collections.IEnumerator CoroutineLoadEnter(string stageName, Vector3 targetPosition, string statusID = null, bool isPlayEffect = false)
    {
        var j = 0.3f;
        yield return new WaitForSeconds(j);

        Assets.Scripts.Model.Logic.LMapStatus.EnterGate(stageName, Vector3.zero, statusID, false, false);
    }
}
