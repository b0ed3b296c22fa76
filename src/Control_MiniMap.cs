/*
 * Keeps a map-name label for the current gate and adds the name of the block the player stands in.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.DAL;

public class Control_MiniMap : ObjectBase
{
    private MapBlockCtr preMapBlockCtr;

    public Text TextMapName;//地图名称
    public RawImage ImageMiniMap;

    // Use this for initialization
    private void Start()
    {
        TextMapName.text = "";
    }

    // Update is called once per frame
    private void Update()
    {
        GateController gateController = LMapStatus.GetCurrentGateController();
        if (gateController == null)
        {
            return;
        }

        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        // Checked only on every sixtieth frame, about once a second at 60 fps, and the text is
        // rebuilt only when the returned block object differs from the last one.
        if (Time.frameCount % 60 == 0)
        {
            MapBlockCtr pMapBlockCtr = LMapStatus.GetCurrentGateController().GetPlayerInArea();
            // preMapBlockCtr starts null, so while the player is in no block the label keeps its
            // initial empty text.
            if (preMapBlockCtr != pMapBlockCtr)
            {
                preMapBlockCtr = pMapBlockCtr;
                string mapName = LLanguageInfo.GetValue("ui_3") + ":" + LLanguageInfo.GetValue(gateController.MyGate.Description);

                if (pMapBlockCtr != null && !string.IsNullOrEmpty(pMapBlockCtr.BlockName))
                {
                    if (UnityEngine.Application.isEditor)
                    {
                        // In the editor the block's GameObject name is appended too, giving
                        // "(BlockName)ObjectName" after the gate text.
                        mapName += "(" + pMapBlockCtr.BlockName + ")" + pMapBlockCtr.gameObject.name;
                    }
                    else
                    {
                        mapName += "(" + pMapBlockCtr.BlockName + ")";
                    }
                }

                TextMapName.text = mapName;
            }
        }
    }
}
