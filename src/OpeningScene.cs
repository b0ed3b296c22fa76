using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;

/// <summary>
/// Scene behaviour with a completion flag. Start and Update do nothing.
/// </summary>
public class OpeningScene : MonoBehaviour
{
    bool IsAnimatorComplated = false;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
