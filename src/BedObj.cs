using Assets.Scripts.Manager;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Sociaty;
using Assets.Scripts.Utility;
using UnityEngine;
using Random = UnityEngine.Random;

///床
public class BedObj : MonoBehaviour
{
	/// <summary>
	/// Only ever written from outside this class.
	/// </summary>
	public bool IsBeTaken = false;

	// Use this for initialization
	void Start ()
    {

	}

	// Update is called once per frame
	void Update ()
	{
		bool isStop = LGame.IsStop;
	}
}
