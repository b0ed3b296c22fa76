/*
 * Loads the Logo_ug scene when OnComplated is called; Start does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        
	}

    public void OnComplated()
    {
        SceneManager.LoadScene("Logo_ug");
    }
}
