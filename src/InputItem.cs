using Assets.Scripts.Model.Logic;

/// <summary>
/// One binding of an InputCode: a key by its KeyCode name, or an axis by its input-axis name
/// (Invert selects the negative direction). CanSet marks the player-rebindable items.
/// </summary>
public class InputItem
{
    public InputItem(InputType type, InputCode code, string name, bool canSet, bool invert)
    {
        Type = type;
        Code = code;
        Name = name;
        CanSet = canSet;
        Invert = invert;
    }

    public InputType Type { get; set; }

    public InputCode Code { get; set; }

    public string Name { get; set; }

    public bool CanSet { get; set; }

    public bool Invert { get; set; }

    /// <summary>
    /// An axis or a joystick button is a gamepad input; anything else is a keyboard key.
    /// </summary>
    public bool IsHandle
    {
        get
        {
            return IsAxis || (Name != null && Name.StartsWith("Joystick"));
        }
    }

    /// <summary>
    /// Read through Input.GetAxis rather than as a key.
    /// </summary>
    public bool IsAxis
    {
        get
        {
            return Type == InputType.Axis || (Name != null && Name.StartsWith("Axis"));
        }
    }
}
