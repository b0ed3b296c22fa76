// Stand-in for the platform SDK's manager script (not available): reports Steam as initialised.
using UnityEngine;

/// <summary>Steam is always available here.</summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return true; }
    }
}
