using UnityEngine;

/// <summary>
/// Shows the configured "Version" value on a TextMesh as "Version  (x)"; the string holds two
/// spaces because a space is joined before " (".
/// </summary>
public class GameVersionNumber : MonoBehaviour {
    public TextMesh VersionNumber;
    // Use this for initialization
    void Start () {
        VersionNumber.text = "Version " + " (" + Assets.Scripts.Model.Logic.LConfig.GetValue("Version") + ")";
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
