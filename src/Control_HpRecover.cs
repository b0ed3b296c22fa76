/*
 * Holds references to a guide image, a key-name text, a progress image and a number text, with no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Model;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;

public class Control_HpRecover : ObjectBase
{
    public Image ImageGuide;
    public Text TextKeyName;
    public Image ImageProcess;
    public Text TextNum;
}
