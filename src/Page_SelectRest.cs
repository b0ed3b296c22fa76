/*
 * Builds a menu of rest points the player can warp to, and starts the warp when one is clicked.
 * BindData gathers the entries. The first is the fixed starting rest point of the first town,
 * unless the current gate is a teaching gate. After it come the saved map statuses' "Door" objects
 * whose Tag is 1 and whose Value starts with "rest_". Each entry's ID joins the map name and the
 * object name with '*', and it becomes the list item's GameObject name. OnItemClicked splits that
 * name back into the gate to load and the warp target, while OnSelectedChanged keeps one
 * highlight.
 */
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Page_SelectRest : ContentPage {
    public Control_PressToMove MenuObj;
    public GameObject UIStartEffectObj;

    /// <summary>
    /// The menu gets focus and its two callbacks before BindData fills it with items.
    /// </summary>
    protected override void Init() {
        base.Init();
        AppUI.Instance.UIBack.gameObject.SetActive(true);
        UIStartEffectObj.gameObject.SetActive(true);
        MenuObj.SetFocus(true, null);
        MenuObj.OnItemClicked = OnItemClicked;
        MenuObj.OnSelectedChanged = OnSelectedChanged;
        BindData();
    }

    protected override void Free() {
        UIStartEffectObj.gameObject.SetActive(false);
        base.Free();
    }

    /// <summary>
    /// Cancel closes only the top page of the pages window.
    /// </summary>
    private void Update() {
        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down)) {
            AppUI.GetWindow<PagesWindow>("").ClosePage();
        }
    }

    private void OnItemClicked(GameObject sender) {
        string gateName = sender.name;
        // names[0] is the map name and names[1] the rest object's name, as packed by BindData;
        // "StarRiver town*rest__43000021" gives the gate "StarRiver town" and the target
        // "rest__43000021".
        string[] names = gateName.Split('*');

        // The gate is matched by name, ignoring case.
        var gate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name.ToLower() == names[0].ToLower());
        // ClosePage runs twice, closing this page and then the page beneath it before the warp
        // starts.
        AppUI.GetWindow<PagesWindow>("").ClosePage();
        AppUI.GetWindow<PagesWindow>("").ClosePage();
        LMapStatus.WarpActionName = "";
        AudioListener.volume = 1;
        LMapStatus.IsGameFirstOpened = true;
        UIUtility.CloseWindow(true);
        // The warp goes to the matched gate's ID with a zero position, and the rest object's name
        // is passed as the last argument.
        LMapStatus.WarpGateStart(gate.ID, Vector3.zero, true, false, null, names[1]);
    }

    private void OnSelectedChanged(GameObject sender, GameObject target) {
        // Every child's "ItemSelected" marker is cleared before the target's marker is shown, so
        // only one item looks selected.
        for (int i = 0; i < sender.transform.childCount; i++) {
            sender.transform.GetChild(i).Find("Bg").Find("ItemSelected").gameObject.SetActive(false);
        }

        var t = target.transform.Find("Bg").Find("ItemSelected");
        if (t != null) {
            t.gameObject.SetActive(true);
        }
    }

    private void BindData() {
        List<RestPoint> restPoints = new List<RestPoint>();


        //星河镇  斯凯拉的开始地点，如果已经走出来了，就不显示该休息点
        if (!LMapStatus.GetCurrentGateController().MyGate.IsTeachGate) {
            // When the object is not found in the scene, the entry is still added, the same as
            // when the player is 20 units or more away.
            var step01 = GameObject.Find("rest__43000021");
            if (!step01 || Vector3.Distance(step01.transform.position, LPlayerStatus.GetCurrentPlayer().transform.position) >= 20f) {
                restPoints.Add(new RestPoint() {
                    ID = "StarRiver town*rest__43000021",
                    MapName = "StarRiver town",
                    Index = 1
                });
            }
        }



        // Maps named silent_creek, in any case, are never listed.
        foreach (var map in StatusManager.Instance.GStatus.MapStatusList) {
            if (map.Name.ToLower()=="silent_creek") {
                continue;
            }
            (from c in map.ObjectStatusList
             where c.Type == "Door"
             select c).ToList().ForEach(i => {
                 //可用的休息点
                 if (i.Tag == 1 && !string.IsNullOrEmpty(i.Value) && i.Value.StartsWith("rest_")) {
                     //跳过当前点
                     if (LMapStatus.GetCurrentGateController().allObjList.ContainsKey(i.Name)) {
                         var obj = LMapStatus.GetCurrentGateController().allObjList[i.Name];
                         // A rest point within 25 units of the player is left out; return only
                         // ends this lambda call, and the other doors are still checked.
                         if (obj && Vector3.Distance(obj.transform.position, LPlayerStatus.GetCurrentPlayer().transform.position) < 25f) {
                             return;
                         }
                     }

                     // The text after the first underscore of Value becomes the shown index;
                     // "rest_3" splits into "rest" and "3" and gives 3.
                     int index = i.Value.Split('_')[1].ToInt();
                     restPoints.Add(new RestPoint() {
                         ID = map.Name + "*" + i.Name,
                         MapName = map.Name,
                         Index = index
                     });
                 }
             });
        }

        // Each item's GameObject takes its RestPoint ID as its name, which OnItemClicked later
        // parses. The label is the gate's localized description followed by the index, e.g. "(3)".
        MenuObj.GetComponent<ListViewControl>().BindData("SelectRestItem", restPoints, (g, d) => {
            var gate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name.ToLower() == d.MapName.ToLower());
            g.name = d.ID;
            g.transform.Find("Bg").Find("Text").GetComponent<Text>().text = LLanguageInfo.GetValue(gate.Description) + "(" + d.Index + ")";
            g.SetActive(true);
        }, true, false);
    }
}

/// <summary>
/// ID holds "map*object", MapName is the key for the gate lookup, and Index is the number shown in
/// the label.
/// </summary>
public class RestPoint {
    public string ID {
        get; set;
    }
    public string Name {
        get; set;
    }
    public string MapName {
        get; set;
    }
    public int Index {
        get; set;
    }
}
