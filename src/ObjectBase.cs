using UnityEngine;

/// <summary>
/// Base of the game's scripts: Init and Free are the set-up and tear-down hooks, run from outside
/// through ExcuteInit and ExcuteFree.
/// </summary>
public class ObjectBase : MonoBehaviour
{
    /// <summary>
    /// Runs Init.
    /// </summary>
    public void ExcuteInit()
    {
        Init();
    }

    /// <summary>
    /// Runs Free.
    /// </summary>
    public void ExcuteFree()
    {
        Free();
    }

    protected virtual void Init()
    {
    }

    protected virtual void Free()
    {
    }
}
