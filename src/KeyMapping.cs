using System.Collections.Generic;
using Assets.Scripts.Model.Logic;

/// <summary>
/// The inputs bound to one InputCode: keyboard items first, then the gamepad items of the current
/// plan.
/// </summary>
public class KeyMapping
{
    public InputCode Code { get; set; }

    public List<InputItem> InputList { get; set; }
}
