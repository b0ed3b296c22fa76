using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GameObjects
{
    /// <summary>
    /// Delayed start of effect parts. The Delay on the effect's root (IsRoot) hides every other
    /// Delay object under it in DelayStart and shows each one after its DelayTime; a player effect
    /// counts unscaled time.
    /// </summary>
    public class Delay : MonoBehaviour
    {
        public float DelayTime = 0f;

        public bool IsRoot = false;

        public bool IsPlayerEffect { get; set; }

        private readonly List<Delay> waitingList = new List<Delay>();

        private float passedTime = 0f;

        public void DelayStart()
        {
            waitingList.Clear();
            passedTime = 0f;
            foreach (Delay item in GetComponentsInChildren<Delay>(true))
            {
                if (item == this)
                {
                    continue;
                }
                if (item.DelayTime > 0f)
                {
                    item.gameObject.SetActive(false);
                    waitingList.Add(item);
                }
                else
                {
                    item.gameObject.SetActive(true);
                }
            }
        }

        private void Update()
        {
            if (waitingList.Count == 0)
            {
                return;
            }
            passedTime += IsPlayerEffect ? Time.unscaledDeltaTime : Time.deltaTime;
            for (int i = waitingList.Count - 1; i >= 0; i--)
            {
                Delay item = waitingList[i];
                if (item == null)
                {
                    waitingList.RemoveAt(i);
                    continue;
                }
                if (passedTime >= item.DelayTime)
                {
                    item.gameObject.SetActive(true);
                    waitingList.RemoveAt(i);
                }
            }
        }
    }
}
