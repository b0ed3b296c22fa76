/*
 * Marker component holding only a BlockName string, empty by default.
 */
using UnityEngine;

public class TransmissionPointObj : MonoBehaviour
{
    public string BlockName = "";
}
