/*
 * Empty MonoBehaviour with no members; attaching it only marks an object.
 */
using UnityEngine;

public class BlockArtRoot : MonoBehaviour {
}
