/*
 * Component with no behaviour; only an empty constructor is declared.
 */
using UnityEngine;

public class GateLoadingCtr : MonoBehaviour
{
    public GateLoadingCtr()
    {
    }
}
