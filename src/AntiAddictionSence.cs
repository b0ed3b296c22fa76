using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene step that moves on to the GateLoading scene once OnComplated is called.
/// </summary>
public class AntiAddictionSence : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnComplated()
    {
        // Loads the scene by name, so the scene must be included in the build.
        SceneManager.LoadScene("GateLoading");
    }
}
