/*
 * Runs a drama item's events from a plot choice object. Executeevent splits the object's name on
 * '_', reads the second part as an EDramaItem ID, and runs that item's events against the ancestor
 * five levels up. Update runs Executeevent once whenever textbool is set, and calls CreatPlotRoot
 * after every 0.2 seconds of game time while Creat is true.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using UnityEngine;

public class EventsChoise : MonoBehaviour
{
    private string[] m_EventString;
    private string[] m_Params;
    public List<string> ParamsList;
    private bool Creat;
    private float time = 0;
    public bool textbool;
    void Update()
    {
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }

        if (Creat)
        {
            time = time + Time.deltaTime;
        }
        // time only grows while Creat is true and starts again from 0 once it reaches 0.2.
        if (time >= 0.2)
        {
            CreatPlotRoot();
            time = 0;
        }
        if (textbool)
        {
            // textbool acts as a one-shot trigger and is cleared after use.
            Executeevent();
            textbool = false;
        }
    }
    public void Executeevent()
    {
        EventParamsAnalysis(this.gameObject.name);
        // A name such as "Choice_12" gives ID 12.
        EDramaItem mEDramaItem = LBase.Get<EDramaItem>(Utility.ToInt(m_EventString[1]));
        GameObject Root = this.gameObject.transform.parent.parent.parent.parent.parent.gameObject;
        EventManager.ExcuteAllEvent<EGateGameEvent>(mEDramaItem.Events, Root);
    }
    private void EscPlot()
    {
        // Removes the blur from the gate camera, re-enables the camera under UI Root, then
        // destroys the plot root.
        GameObject PlotRoot = this.gameObject.transform.parent.parent.parent.parent.parent.gameObject;
        GameObject UiRoot = GameObject.Find("UI Root");
        if (UiRoot == null)
        {
            Debug.Log("Can not find Uiroot");
        }
        GameObject Maincamera = LWeather.GetGateCamera();
        if (Maincamera == null)
        {
            Debug.Log("Can not find MainCamera");
        }
        Maincamera.GetComponent <UnityStandardAssets.ImageEffects.Blur>().enabled= false; 
        UiRoot.GetComponentInChildren<Camera>().enabled = true;
        PlotRoot.Destroy();
       
    }
    private void TipsEventSay()
    {
    }
    public string[] EventParamsAnalysis(string EventParams)
    {
        // Both parsers store the pieces in a field and return the same array; empty pieces are
        // kept.
        m_EventString = EventParams.Split(new string[] { "_" }, System.StringSplitOptions.None);
        return m_EventString;
    }
    public string[] ParamsAnalysis(string Params)
    {
        m_Params = Params.Split(new string[] { ";" }, System.StringSplitOptions.None);
        return m_Params;
    }
    public void CreatPlotRoot()
    {
    }
}
