/*
 * Counts m_LifeTime down while the game is not stopped and removes the object when it runs out. An
 * object whose name contains _Caster gets one more second; if it is a character, it is restored
 * (children and collider re-enabled, suffix removed, ReplisomeObj dropped) and passed to
 * CharPoolManager.DestroyChar instead of being destroyed.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class LifeTimeCtr : MonoBehaviour
{
    
    public float m_LifeTime;

    void Start()
    {
    }

    void Update()
    {
        if (LGame.IsStop)
            return;

        m_LifeTime -= Time.deltaTime;
        if (m_LifeTime <= 0)
        {
            if(name.Contains("_Caster"))
            {
                // e.g. m_LifeTime 2 removes a plain object after 2 s and a _Caster one after 3 s.
                if (m_LifeTime <= -1)
                {
                    if(gameObject.GetComponent<CharCtr>() != null)
                    {
                        for (int i = 0; i < transform.childCount; i++)
                        {
                            this.transform.GetChild(i).gameObject.SetActive(true);
                        }
                        this.GetComponent<Collider>().enabled = true;
                        this.name = this.name.Replace("_Caster", "");
                        if (gameObject.GetComponent<ReplisomeObj>() != null)
                            Utility.Destroy(gameObject.GetComponent<ReplisomeObj>());

                        CharPoolManager.DestroyChar(gameObject);
                    }
                    else
                    {
                        Utility.Destroy(gameObject);
                    }

                }
            }
            else
            {
                 Utility.Destroy(gameObject);
            }

        }
    }
}
