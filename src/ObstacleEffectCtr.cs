/*
 * Spawns contact effects on obstacle children named "ObstacleLift" and "ObstacleRight", using
 * prefab names read from the parent's ObstacleTrigger. Start caches the parent, and Update
 * refreshes both names every frame. A collision enter spawns the effect when the timer allows it.
 * A collision stay spawns one whenever the object has no children, and because each effect is
 * parented here, a new one appears only after the last is gone.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ObstacleEffectCtr : MonoBehaviour {

    private string LiftEffectName;
    private string RightEffectName;
    private GameObject Father;

    /// <summary>
    /// Throttle in seconds. Only the Lift branch resets it to 0.4, and it runs down only after the
    /// first collision.
    /// </summary>
    private float time;

    private bool GoTime;

	// Use this for initialization
	void Start () {
        Father = gameObject.transform.parent.gameObject;
    }
	
	// Update is called once per frame
	void Update () {
        if (LGame.IsStop)
        {
            return;
        }
        // Read every frame, so changes made on ObstacleTrigger take effect at once.
        LiftEffectName = Father.GetComponent<ObstacleTrigger>().LeftEffectName;
        RightEffectName = Father.GetComponent<ObstacleTrigger>().RightEffectName;

        if (GoTime)
        {
            time -= Time.deltaTime;
        }
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if (LGame.IsStop)
        {
            return;
        }

        GoTime = true;
       
        // GoTime was just set, so only the timer decides.
        if (time <= 0 && GoTime)
        {
            
            if (gameObject.name == "ObstacleLift")
            {
                try
                {
                    GameObject effect = Instantiate(RENNETIXResource.Load("Prefabs/Effects/" + LiftEffectName)) as GameObject;
                    // Throttles enter spawns on Lift for 0.4 s; the Right branch sets no throttle.
                    time = 0.4f;
                    if (effect != null)
                    {
                        effect.transform.SetParent(gameObject.transform);
                        // The effect is placed at the first contact point and stays a child of
                        // this object.
                        effect.transform.position = collision.contacts[0].point;
                    }
                    else
                    {
                        Debug.Log("Can not Instantiate LiftEffect in Prefabs/Effects/");
                    }
                }
                catch
                {
                    Debug.Log("Creat LiftEffect error");

                }

            }
            else if (gameObject.name == "ObstacleRight")
            {
                try
                {
                    GameObject effect = Instantiate(RENNETIXResource.Load("Prefabs/Effects/" + RightEffectName)) as GameObject;
                    if (effect != null)
                    {
                        effect.transform.SetParent(gameObject.transform);
                        effect.transform.position = collision.contacts[0].point;
                    }
                    else
                    {
                        Debug.Log("Can not Instantiate RightEffect in Prefabs/Effects/");
                    }
                }
                catch
                {
                    Debug.Log("Creat RightEffect error");

                }

            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (LGame.IsStop)
        {
            return;
        }
        // The child-count check means a new effect appears only while no earlier effect child is
        // left.
        if (gameObject.name == "ObstacleLift"&& gameObject.transform.childCount<=0)
        {
            try
            {
                GameObject effect = Instantiate(RENNETIXResource.Load("Prefabs/Effects/" + LiftEffectName)) as GameObject;
                time = 0.4f;
                if (effect != null)
                {
                    effect.transform.SetParent(gameObject.transform);
                    effect.transform.position = collision.contacts[0].point;
                }
                else
                {
                    Debug.Log("Can not Instantiate LiftEffect in Prefabs/Effects/");
                }
            }
            catch
            {
                Debug.Log("Creat LiftEffect error");

            }

        }
        else if (gameObject.name == "ObstacleRight"&& gameObject.transform.childCount <= 0)
        {
            try
            {
                GameObject effect = Instantiate(RENNETIXResource.Load("Prefabs/Effects/" + RightEffectName)) as GameObject;
                if (effect != null)
                {
                    effect.transform.SetParent(gameObject.transform);
                    effect.transform.position = collision.contacts[0].point;
                }
                else
                {
                    Debug.Log("Can not Instantiate RightEffect in Prefabs/Effects/");
                }
            }
            catch
            {
                Debug.Log("Creat RightEffect error");

            }

        }

    }

}
