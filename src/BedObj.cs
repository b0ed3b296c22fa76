using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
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
