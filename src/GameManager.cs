/*
 * Lazily created singleton that persists across scenes and calls UpdateMe on registered
 * MonoBehaviourBase objects from its single Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    static GameManager _Instance;
    public static GameManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                var go = new GameObject
                {
                    name = "GameManager"
                };
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<GameManager>();
            }

            return _Instance;
        }
    }
    List<MonoBehaviourBase> UpdateMeArray = new List<MonoBehaviourBase>();

    void Update()
    {
        // The count is read once, so objects added during the loop are first updated on the next
        // frame; destroyed and disabled ones are skipped.
        for (int i = 0, count = UpdateMeArray.Count; i < count; i++)
        {
            MonoBehaviourBase monoBehaviourBase = UpdateMeArray[i];
            if (monoBehaviourBase == null)
            {
                continue;
            }
            if (monoBehaviourBase.IsEnable == false)
            {
                continue;
            }
            monoBehaviourBase.UpdateMe();
        }
        // Destroyed entries are pruned every 60 frames rather than on every frame.
        if (Time.frameCount % 60 == 0)
        {
            UpdateMeArray.RemoveAll(c => c == null);
        }
    }
    public void AddUpdate(MonoBehaviourBase monoBehaviour)
    {
        // There is no duplicate check, so an object added twice is updated twice per frame.
        UpdateMeArray.Add(monoBehaviour);
    }
}
