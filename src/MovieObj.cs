/*
 * Shows a MovieTexture on this mesh's material, starts it in Start, and counts it complete once it
 * has started and stopped playing.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
public class MovieObj : MonoBehaviour
{
    public MovieTexture movTexture;
    private bool IsStarted;
    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<MeshRenderer>().material.mainTexture = movTexture;
        movTexture.Play();
        IsStarted = true;
    }

    public bool IsPlayeComplated()
    {
        return IsStarted && !movTexture.isPlaying;
    }
}
