/*
 * Fires the game events bound to whichever key combination of the current prompt the player is
 * holding. Show looks up the EPrompt record by ID. Each frame, Update scans that prompt's
 * EPromptKey rows, and the first row whose keys are all pressed has its EPromptKeyEvent rows run
 * as EGameEvents on this game object, followed by Hide.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;

public class PromptObjCtr : MonoBehaviour
{
    private EPrompt PromptEntity;

    private void Update()
    {
        KeyDown();
    }


    public void Show(int id)
    {
        // If no prompt has this ID the field becomes null, and KeyDown then does nothing.
        PromptEntity = LBase.ListAll<EPrompt>().FirstOrDefault(c => c.ID == id);
    }

    public void Hide()
    {

    }

    private void KeyDown()
    {
        if (PromptEntity == null) return;
        var keyList = LBase.ListAll<EPromptKey>().Where(c => c.PromptID == PromptEntity.ID).ToList();
        EPromptKey currentKey = null;
        foreach (var key in keyList)
        {
            // An InputCode.None slot counts as satisfied, so a row that uses only one code needs
            // just that key. Rows are tried in list order and only the first match runs.
            bool b1 = key.InputCode1 == InputCode.None || InputManager.HaveInput(key.InputCode1, KeyPressType.Press, true);
            bool b2 = key.InputCode2 == InputCode.None || InputManager.HaveInput(key.InputCode2, KeyPressType.Press, true);
            bool b3 = key.InputCode3 == InputCode.None || InputManager.HaveInput(key.InputCode3, KeyPressType.Press, true);
            if (b1 && b2 && b3)
            {
                currentKey = key;
                break;
            }
        }
        //执行提示按键事件
        if (currentKey !=null)
        {
            var eventList = LBase.ListAll<EPromptKeyEvent>().Where(c => c.OwnerID == currentKey.ID).Select(c => (EGameEvent)c).ToList();
            EventManager.ExcuteAllEvent(eventList, gameObject);
            this.Hide();
        }
    }
}
