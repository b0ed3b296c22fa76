/*
 * A command console window. Show pauses the game, turns off the current player's PlayerController
 * and puts floating name labels on scene objects. Update waits for Enter and reads the first
 * space-separated word as a GameEventType name and the remaining words as string parameters. It
 * passes the resulting OneEvent to EventManager.ExcuteEvent and then hides the window. Hide
 * reverses Show. The objs list is the one piece of state shared by CreateAllObjName and
 * ClearAllObjName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;

public class CommandLineWindow : WindowBase
{
    /// <summary>
    /// Holds the label objects created by CreateAllObjName; ClearAllObjName destroys them and
    /// empties the list.
    /// </summary>
    public List<GameObject> objs = new List<GameObject>();
    public void Show()
    {
        // The PlayerController stays disabled for as long as the window is open; Hide turns it
        // back on.
        LGame.Stop();
        LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().enabled = false;
        this.CreateAllObjName();
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Hide also destroys any scene object named "CharAttributeCtr" and clears the typed text
        // before the window is deactivated.
        LGame.Run();
        this.ClearAllObjName();
        LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().enabled = true;
        GameObject CharAttributeCtrObj = GameObject.Find("CharAttributeCtr");
        if(CharAttributeCtrObj != null)
        {
            Utility.Destroy(CharAttributeCtrObj);
        }
        CommandInput.text = "";
        this.gameObject.SetActive(false);
    }
    public InputField CommandInput;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            // Pressing Enter with no text closes the window without dispatching anything.
            if (CommandInput == null || String.IsNullOrEmpty(CommandInput.text))
            {
                this.Hide();
                return;
            }
            // Splitting on single spaces: "Foo 3 abc" gives the event name "Foo" and the params
            // "3" and "abc". Consecutive spaces produce empty-string params.
            string[] tmp = CommandInput.text.Split(' ');
            GameEventType eventType;
            try
            {
                // Enum.Parse throws on a name the enum does not define, and the catch then closes
                // the window silently.
                eventType = (GameEventType)Enum.Parse(typeof(GameEventType), tmp[0]);
            }
            catch (Exception)
            {
                this.Hide();
                return;
            }
            var ent = new OneEvent()
            {
                Name = eventType
            };
            // Index 0 is the event name, so parameters start at 1 and are all kept as strings.
            for (int i = 1; i < tmp.Length; i++)
            {
                ent.Params.Add(tmp[i]);
            }
            EventManager.ExcuteEvent(ent);
            CommandInput.text = "";
            this.Hide();
        }
        // This runs every frame the window is active, whether or not Enter was pressed, and keeps
        // keyboard focus in the input field.
        if (!CommandInput.isFocused)
        {
            this.CommandInput.ActivateInputField();
            this.CommandInput.Select();
        }
    }

    #region CreateAllObjName&ClearAllObjName
    /// <summary>
    /// 创建物体名字
    /// </summary>
    public void CreateAllObjName()
    {
        // Called while labels already exist, this removes them instead of adding more, so the
        // method acts as a toggle.
        if (objs.Count > 0)
        {
            this.ClearAllObjName();
            return;
        }
          
        // The first pass covers the objects listed for the current gate ID. Each is found in the
        // scene by name, and objects that are not found are skipped, as is the current player.
        var gObjs = LObjectIndex.ListGateObjByGateID(LMapStatus.GetCurrentGate().ID);
        var tmpObjs = new List<GameObject>();
        foreach (var gObj in gObjs)
        {
            var sObj = GameObject.Find(gObj.Name);
            if (sObj == null || sObj == LPlayerStatus.GetCurrentPlayer())
                continue;
            
            tmpObjs.Add(sObj);
            // Each label is instantiated from "Prefabs/UI/3dText", parented at the object's local
            // origin and given the object's name as its text.
            GameObject CommandObj = GameObject.Instantiate(RENNETIXResource.Load<GameObject>("Prefabs/UI/3dText"));
            CommandObj.transform.parent = sObj.transform;
            CommandObj.transform.localPosition = Vector3.zero;
            CommandObj.GetComponent<TextMesh>().text = sObj.name;
            objs.Add(CommandObj);
        }
         
        // The second pass labels every CharCtr in the scene that the first pass missed. The first
        // pass's exclusion of the current player does not apply here.
        foreach (var sObj in GameObject.FindObjectsOfType<CharCtr>())
        {
            var t = sObj.gameObject;
            if (tmpObjs.Contains(t)) continue;
            GameObject CommandObj = GameObject.Instantiate(RENNETIXResource.Load<GameObject>("Prefabs/UI/3dText"));
            CommandObj.transform.parent = t.transform;
            CommandObj.transform.localPosition = Vector3.zero;
            CommandObj.GetComponent<TextMesh>().text = t.name;
            objs.Add(CommandObj);
        }
    }
    /// <summary>
    /// 清理物体名字
    /// </summary>
    public void ClearAllObjName()
    {
        // Clearing the list after destroying the labels lets the next CreateAllObjName start again
        // instead of toggling off.
        foreach (var obj in objs)
        {
            Utility.Destroy(obj);
        }
        objs.Clear();
    }
    #endregion
}
