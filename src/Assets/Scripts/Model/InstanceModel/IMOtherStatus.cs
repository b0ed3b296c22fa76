/*
 * Holds the player's input bindings for the keyboard and two controller layouts, and turns them
 * into the flat per-action binding list the input code reads. Three dictionaries keyed by
 * InputCode store editable binding strings, one per layout; InitMapping fills any empty one with
 * defaults, and these dictionaries are the part saved to JSON. SetHandlePlan walks every
 * InputCode, builds its keyboard bindings from dictionary 0 plus fixed keys, appends the bindings
 * of controller layout 1 or 2, stores the result in KeyCodeList and then asks InputManager to
 * refresh its key code cache. UI, tab and map bindings, plus controller movement and camera axes,
 * are fixed in the switch statements and cannot be remapped. InitMapping should run before
 * SetHandlePlan, because an empty dictionary leaves every remappable action unbound.
 */
using System.Collections.Generic;
using Assets.Scripts.Model.Logic;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// Marked serializable and also written with Newtonsoft.Json; members tagged JsonIgnore are
    /// runtime-only and are rebuilt rather than loaded.
    /// </summary>
    [System.Serializable]
    public class IMOtherStatus
    {
        /// <summary>
        /// Starts with empty collections so no property is null before InitMapping or loading runs;
        /// a fresh instance binds nothing until InitMapping fills the defaults.
        /// </summary>
        public IMOtherStatus()
        {
            KeyCodeList = new List<KeyMapping>();
            Plan0Mapping = new Dictionary<InputCode, string>();
            Plan1Mapping = new Dictionary<InputCode, string>();
            Plan2Mapping = new Dictionary<InputCode, string>();
        }
        /// <summary>
        /// Fills each binding dictionary with its default layout, but only when that dictionary is
        /// empty, so bindings restored from saved JSON are left alone. A dictionary holding even
        /// one entry gets no defaults, so actions missing from it stay unbound in that layout. A
        /// second call is harmless because it finds all three dictionaries non-empty.
        /// </summary>
        public void InitMapping()
        {
            if (Plan0Mapping.Count == 0) 
            {
                // KeyCode.ToString yields the enum member name, so the stored value is a plain
                // string such as "W" that survives JSON and can be swapped for any other key name
                // when remapping.
                Plan0Mapping.Add(InputCode.Up, KeyCode.W.ToString());
                Plan0Mapping.Add(InputCode.Down, KeyCode.S.ToString());
                Plan0Mapping.Add(InputCode.Left, KeyCode.A.ToString());
                Plan0Mapping.Add(InputCode.Right, KeyCode.D.ToString());
                Plan0Mapping.Add(InputCode.Dodge, KeyCode.L.ToString());
                Plan0Mapping.Add(InputCode.Attack1, KeyCode.J.ToString());
                Plan0Mapping.Add(InputCode.Attack2, KeyCode.K.ToString());
                Plan0Mapping.Add(InputCode.ShortcutUsed, KeyCode.H.ToString());
                Plan0Mapping.Add(InputCode.Jump, KeyCode.Space.ToString());
                Plan0Mapping.Add(InputCode.Skill1, KeyCode.U.ToString());
                Plan0Mapping.Add(InputCode.Skill2, KeyCode.I.ToString());
                Plan0Mapping.Add(InputCode.UIOpen, KeyCode.Escape.ToString());
                Plan0Mapping.Add(InputCode.GameInteraction, KeyCode.R.ToString());
                Plan0Mapping.Add(InputCode.MiniMap, KeyCode.Tab.ToString());
                Plan0Mapping.Add(InputCode.CameraLeft, KeyCode.LeftArrow.ToString());
                Plan0Mapping.Add(InputCode.CameraRight, KeyCode.RightArrow.ToString());
                Plan0Mapping.Add(InputCode.CameraUp, KeyCode.UpArrow.ToString());
                Plan0Mapping.Add(InputCode.CameraDown, KeyCode.DownArrow.ToString());
            }
            // Controller layout 1 lists only button actions; its movement, camera and UI bindings
            // come from the fixed switch in GetHandle1KeyMapping instead.
            if (Plan1Mapping.Count == 0)
            {
                Plan1Mapping.Add(InputCode.Dodge, KeyCode.JoystickButton2.ToString());
                Plan1Mapping.Add(InputCode.Attack1, KeyCode.JoystickButton0.ToString());
                Plan1Mapping.Add(InputCode.Attack2, KeyCode.JoystickButton3.ToString());
                Plan1Mapping.Add(InputCode.Jump, KeyCode.JoystickButton1.ToString());
                Plan1Mapping.Add(InputCode.Skill1, KeyCode.JoystickButton6.ToString());
                Plan1Mapping.Add(InputCode.Skill2, KeyCode.JoystickButton7.ToString());
                Plan1Mapping.Add(InputCode.UIOpen, KeyCode.JoystickButton9.ToString());
                Plan1Mapping.Add(InputCode.ShortcutUsed, KeyCode.JoystickButton4.ToString());
                Plan1Mapping.Add(InputCode.GameInteraction, KeyCode.JoystickButton5.ToString());
                Plan1Mapping.Add(InputCode.MiniMap, KeyCode.JoystickButton8.ToString());
            }
            // Controller layout 2 mixes buttons and axes: a value starting with "Axis" becomes an
            // axis binding, and GetInputItemByPlan strips a "-invert" suffix and turns it into the
            // invert flag.
            if (Plan2Mapping.Count == 0)
            {
                Plan2Mapping.Add(InputCode.Dodge, KeyCode.JoystickButton1.ToString());
                Plan2Mapping.Add(InputCode.Attack1, KeyCode.JoystickButton2.ToString());
                Plan2Mapping.Add(InputCode.Attack2, KeyCode.JoystickButton3.ToString());
                Plan2Mapping.Add(InputCode.Jump, KeyCode.JoystickButton0.ToString());
                // Skill1 and Skill2 share Axis3 and differ only by the suffix, so after parsing
                // they are told apart only by the invert flag.
                Plan2Mapping.Add(InputCode.Skill1, "Axis3-invert");
                Plan2Mapping.Add(InputCode.Skill2, "Axis3");
                Plan2Mapping.Add(InputCode.UIOpen, KeyCode.JoystickButton7.ToString());
                Plan2Mapping.Add(InputCode.ShortcutUsed, KeyCode.JoystickButton4.ToString());
                Plan2Mapping.Add(InputCode.GameInteraction, KeyCode.JoystickButton5.ToString());
                Plan2Mapping.Add(InputCode.MiniMap, KeyCode.JoystickButton6.ToString());
            }
        }
        /// <summary>
        /// Built list, not saved: SetHandlePlan rebuilds it from the dictionaries, so after loading
        /// it stays empty until that call.
        /// </summary>
        [JsonIgnore]
        public List<KeyMapping> KeyCodeList { get; set; }
        /// <summary>
        /// Each plan dictionary maps an action to a binding string; these three are the serialized,
        /// player-editable part of the state.
        /// </summary>
        public Dictionary<InputCode, string> Plan0Mapping { get; set; }
        public Dictionary<InputCode, string> Plan1Mapping { get; set; }
        public Dictionary<InputCode, string> Plan2Mapping { get; set; }

        /// <summary>
        /// Counter raised on every rebuild in SetHandlePlan and never saved, so a reader holding an
        /// earlier value can see that the bindings changed. It starts at 1.
        /// </summary>
        [JsonIgnore]
        public int UIKeyUpdateSignal = 1;
        /// <summary>
        /// Active controller layout, -1 until SetHandlePlan first runs. Unlike KeyCodeList it is
        /// saved, which is why SetHandlePlan also checks that the list is non-empty.
        /// </summary>
        public int HandlePlan = -1;
        /// <summary>
        /// Rebuilds KeyCodeList for the given controller layout, each entry holding the action's
        /// keyboard bindings followed by its controller bindings. Any handle other than 1 selects
        /// layout 2, so passing 0 or -1 still appends layout 2 bindings.
        /// </summary>
        public void SetHandlePlan(int handle)
        {
            // Work is skipped only when the layout is unchanged and the list is already built;
            // after loading, HandlePlan may already match while KeyCodeList is empty, so the count
            // check forces the first rebuild.
            if (HandlePlan == handle && KeyCodeList.Count > 0)
            {
                return;
            }
            // The signal changes on every real rebuild, including the first one.
            UIKeyUpdateSignal++;
            HandlePlan = handle;
            KeyCodeList.Clear();
            // Actions are walked in the enum's value order, so KeyCodeList follows that order and
            // gets one entry for every value except None, even when no source binds it and its
            // InputList ends up empty.
            var enumInputcodes = System.Enum.GetValues(typeof(InputCode));
            foreach (InputCode code in enumInputcodes)
            {
                if (code == InputCode.None)
                {
                    continue;
                }
                // The keyboard mapping object becomes the list entry itself; controller items are
                // appended into its InputList further down.
                var keyJson = GetHandle0KeyMapping(code);
                // GetInputItemByPlan returns null for an action missing from the plan dictionary;
                // removing nulls leaves that action without a keyboard binding instead of holding
                // a null item.
                keyJson.InputList.RemoveAll(i => i == null);
                KeyCodeList.Add(keyJson);
                KeyMapping map = null;
                if (handle == 1)
                {
                    map = GetHandle1KeyMapping(code);
                }
                else
                {
                    map = GetHandle2KeyMapping(code);
                }
                // Null items come from actions missing in the chosen controller dictionary and are
                // skipped, so the entry keeps only real bindings.
                if (map != null)
                {
                    foreach (var item in map.InputList)
                    {
                        if (item != null)
                        {
                            keyJson.InputList.Add(item);
                        }                       
                    }
                }
            }
            // Runs only after the whole list is rebuilt, so the cache is refreshed from the
            // complete new bindings.
            InputManager.RefreshKeyCodeCache();
        }
        /// <summary>
        /// Builds controller layout 1 bindings for one action. Remappable button actions read
        /// Plan1Mapping; movement, camera, map and UI actions get fixed items. Any action not
        /// listed falls to the default case and gets an empty InputList, never null.
        /// </summary>
        private KeyMapping GetHandle1KeyMapping(InputCode inputCode)
        {
            var key = new KeyMapping();
            key.Code = inputCode;
            key.InputList = new List<InputItem>();
            switch (key.Code)
            {
                case InputCode.Attack1:
                case InputCode.Attack2:
                case InputCode.Skill1:
                case InputCode.Skill2:
                case InputCode.ShortcutUsed:
                case InputCode.Jump:
                case InputCode.UIOpen:
                case InputCode.GameInteraction:
                case InputCode.MiniMap:
                case InputCode.Dodge:
                    {
                        // Adds null when Plan1Mapping lacks the action; SetHandlePlan filters it
                        // out.
                        key.InputList.Add(GetInputItemByPlan(inputCode, 1));
                        break;
                    }
                // Each direction gets two axis items, and opposite directions on one axis name
                // differ only in the last argument: Up passes true on AxisY while Down passes
                // false.
                case InputCode.Up:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Up, "AxisY", false, true));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Up, "Axis8", false, false));
                        break;
                    }
                case InputCode.Down:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Down, "AxisY", false, false));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Down, "Axis8", false, true));
                        break;
                    }
                case InputCode.Left:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Left, "AxisX", false, true));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Left, "Axis7", false, true));
                        break;
                    }
                case InputCode.Right:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Right, "AxisX", false, false));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Right, "Axis7", false, false));
                        break;
                    }
                // UI, tab and zoom actions are fixed button bindings that ignore Plan1Mapping, so
                // remapping cannot change them.
                case InputCode.UIEnter:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIEnter, KeyCode.JoystickButton1.ToString(), false, false));
                        break;
                    }
                case InputCode.UIDelete:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIDelete, KeyCode.JoystickButton0.ToString(), false, false));
                        break;
                    }
                case InputCode.UICancel:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UICancel, KeyCode.JoystickButton2.ToString(), false, false));
                        break;
                    }
                case InputCode.TabLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.TabLeft, KeyCode.JoystickButton6.ToString(), false, false));
                        break;
                    }
                case InputCode.TabRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.TabRight, KeyCode.JoystickButton7.ToString(), false, false));
                        break;
                    }
                // Map and camera actions use the same axis names, Axis6 and Axis3, but the
                // vertical ones flip the last argument: MapUp passes false on Axis6 while CameraUp
                // passes true.
                case InputCode.MapUp:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapUp, "Axis6", false, false));
                        break;
                    }
                case InputCode.MapDown:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapDown, "Axis6", false, true));
                        break;
                    }
                case InputCode.MapLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapLeft, "Axis3", false, true));
                        break;
                    }
                case InputCode.MapRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapRight, "Axis3", false, false));
                        break;
                    }
                case InputCode.CameraUp:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraUp, "Axis6", false, true));
                        break;
                    }
                case InputCode.CameraDown:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraDown, "Axis6", false, false));
                        break;
                    }
                case InputCode.CameraLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraLeft, "Axis3", false, true));
                        break;
                    }
                case InputCode.CameraRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraRight, "Axis3", false, false));
                        break;
                    }
                // Zoom reuses JoystickButton6 and 7, the buttons also bound to TabLeft and
                // TabRight here and to Skill1 and Skill2 in the default Plan1Mapping.
                case InputCode.MapZoomOut:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapZoomOut, KeyCode.JoystickButton6.ToString(), false, false));
                        break;
                    }
                case InputCode.MapZoomIn:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapZoomIn, KeyCode.JoystickButton7.ToString(), false, false));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return key;
        }
        /// <summary>
        /// Same shape as GetHandle1KeyMapping, for layout 2, with different fixed buttons and axes;
        /// here TabLeft, TabRight and the zoom actions are bound to axis halves instead of buttons.
        /// </summary>
        private KeyMapping GetHandle2KeyMapping(InputCode inputCode)
        {
            var key = new KeyMapping();
            key.Code = inputCode;
            key.InputList = new List<InputItem>();
            switch (key.Code)
            {
                case InputCode.Attack1:
                case InputCode.Attack2:
                case InputCode.Skill1:
                case InputCode.Skill2:
                case InputCode.ShortcutUsed:
                case InputCode.Jump:
                case InputCode.UIOpen:
                case InputCode.GameInteraction:
                case InputCode.MiniMap:
                case InputCode.Dodge:
                    {
                        // Plan2Mapping values can be axes, e.g. the default Skill1 entry becomes
                        // an Axis item named "Axis3" with invert on.
                        key.InputList.Add(GetInputItemByPlan(inputCode, 2));
                        break;
                    }
                case InputCode.Up:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Up, "AxisY", false, true));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Up, "Axis7", false, false));
                        break;
                    }
                case InputCode.Down:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Down, "AxisY", false, false));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Down, "Axis7", false, true));
                        break;
                    }
                case InputCode.Left:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Left, "AxisX", false, true));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Left, "Axis6", false, true));
                        break;
                    }
                case InputCode.Right:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Right, "AxisX", false, false));
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.Right, "Axis6", false, false));
                        break;
                    }
                case InputCode.UIEnter:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIEnter, KeyCode.JoystickButton0.ToString(), false, false));
                        break;
                    }
                case InputCode.UIDelete:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIDelete, KeyCode.JoystickButton2.ToString(), false, false));
                        break;
                    }
                case InputCode.UICancel:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UICancel, KeyCode.JoystickButton1.ToString(), false, false));
                        break;
                    }
                // TabLeft and TabRight split Axis3 by the last argument, as do MapZoomOut and
                // MapZoomIn below and the default Skill1 and Skill2 entries, so Axis3 is bound to
                // all of these actions in this layout.
                case InputCode.TabLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.TabLeft, "Axis3", false, true));
                        break;
                    }
                case InputCode.TabRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.TabRight, "Axis3", false, false));
                        break;
                    }
                case InputCode.MapUp:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapUp, "Axis5", false, false));
                        break;
                    }
                case InputCode.MapDown:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapDown, "Axis5", false, true));
                        break;
                    }
                case InputCode.MapLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapLeft, "Axis4", false, true));
                        break;
                    }
                case InputCode.MapRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapRight, "Axis4", false, false));
                        break;
                    }
                case InputCode.CameraUp:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraUp, "Axis5", false, true));
                        break;
                    }
                case InputCode.CameraDown:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraDown, "Axis5", false, false));
                        break;
                    }
                case InputCode.CameraLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraLeft, "Axis4", false, true));
                        break;
                    }
                case InputCode.CameraRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.CameraRight, "Axis4", false, false));
                        break;
                    }
                case InputCode.MapZoomOut:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapZoomOut, "Axis3", false, true));
                        break;
                    }
                case InputCode.MapZoomIn:
                    {
                        key.InputList.Add(new InputItem(InputType.Axis, InputCode.MapZoomIn, "Axis3", false, false));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return key;
        }
        /// <summary>
        /// Builds the keyboard bindings for one action. Remappable actions, including movement and
        /// camera, come from Plan0Mapping; tab, UI and map actions are fixed keys. Unlisted actions
        /// get an empty list.
        /// </summary>
        private KeyMapping GetHandle0KeyMapping(InputCode inputCode)
        {
            var key = new KeyMapping();
            key.Code = inputCode;
            key.InputList = new List<InputItem>();

            switch (key.Code)
            {
                case InputCode.Attack1:
                case InputCode.Attack2:
                case InputCode.Skill1:
                case InputCode.Skill2:
                case InputCode.Up:
                case InputCode.Down:
                case InputCode.Left:
                case InputCode.Right:
                case InputCode.ShortcutUsed:
                case InputCode.Jump:
                case InputCode.UIOpen:
                case InputCode.GameInteraction:
                case InputCode.MiniMap:
                case InputCode.Dodge:
                case InputCode.CameraLeft:
                case InputCode.CameraRight:
                case InputCode.CameraUp:
                case InputCode.CameraDown:
                    {
                        // Adds null when Plan0Mapping lacks the action; SetHandlePlan removes it
                        // right after this call.
                        key.InputList.Add(GetInputItemByPlan(inputCode, 0));
                        break;
                    }
                case InputCode.TabLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.TabLeft, KeyCode.Q.ToString(), false, false));
                        break;
                    }
                case InputCode.TabRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.TabRight, KeyCode.E.ToString(), false, false));
                        break;
                    }
                // UIEnter gets two items, binding both the keypad Enter key and the main Return
                // key.
                case InputCode.UIEnter:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIEnter, KeyCode.KeypadEnter.ToString(), false, false));
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIEnter, KeyCode.Return.ToString(), false, false));
                        break;
                    }
                case InputCode.UICancel:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UICancel, KeyCode.Escape.ToString(), false, false));
                        break;
                    }
                case InputCode.UIDelete:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.UIDelete, KeyCode.Delete.ToString(), false, false));
                        break;
                    }
                case InputCode.MapLeft:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapLeft, KeyCode.J.ToString(), false, false));
                        break;
                    }
                case InputCode.MapRight:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapRight, KeyCode.L.ToString(), false, false));
                        break;
                    }
                case InputCode.MapUp:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapUp, KeyCode.I.ToString(), false, false));
                        break;
                    }
                case InputCode.MapDown:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapDown, KeyCode.K.ToString(), false, false));
                        break;
                    }
                case InputCode.MapZoomOut:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapZoomOut, KeyCode.O.ToString(), false, false));
                        break;
                    }
                case InputCode.MapZoomIn:
                    {
                        key.InputList.Add(new InputItem(InputType.Key, InputCode.MapZoomIn, KeyCode.P.ToString(), false, false));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return key;
        }
        /// <summary>
        /// Turns a plan dictionary entry into an InputItem, or returns null when the plan has no
        /// entry for the action or plan is not 0, 1 or 2. Items from here pass true as the fourth
        /// argument, while every fixed item in the switch methods passes false.
        /// </summary>
        private InputItem GetInputItemByPlan(InputCode inputCode, int plan)
        {
            // Keyboard entries always become Key items with invert off; a value starting with
            // "Axis" or holding "-invert" in Plan0Mapping is passed through unchanged as a key
            // name.
            if (plan == 0)
            {
                if (Plan0Mapping.ContainsKey(inputCode))
                {
                    return new InputItem(InputType.Key, inputCode, Plan0Mapping[inputCode], true, false);
                }
            }
            else if (plan == 1) 
            {
                if (Plan1Mapping.ContainsKey(inputCode))
                {
                    var code = Plan1Mapping[inputCode];
                    // Controller values are parsed by text: containing "-invert" sets the invert
                    // flag and the suffix is removed, and a value starting with "Axis" makes an
                    // axis item, anything else a key item. E.g. "Axis3-invert" gives an Axis item
                    // named "Axis3" with invert true, while "JoystickButton2" gives a Key item
                    // with invert false.
                    var bInvert = code.IndexOf("-invert") != -1;
                    return new InputItem((code.StartsWith("Axis") ? InputType.Axis : InputType.Key), inputCode, code.Replace("-invert", ""), true, bInvert);
                }
            }
            else if (plan == 2)
            {
                // Same parsing as layout 1, applied to Plan2Mapping.
                if (Plan2Mapping.ContainsKey(inputCode))
                {
                    var code = Plan2Mapping[inputCode];
                    var bInvert = code.IndexOf("-invert") != -1;
                    return new InputItem((code.StartsWith("Axis") ? InputType.Axis : InputType.Key), inputCode, code.Replace("-invert", ""), true, bInvert);
                }
            }
            // Callers expect this null: SetHandlePlan removes null keyboard items and skips null
            // controller items.
            return null;
        }
    }
}
