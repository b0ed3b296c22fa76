/*
 * LoadPoolManager only sets a static flag on its first call; later calls return at once, and
 * nothing else is loaded here.
 */
using Assets.Scripts.GameObjects;
using UnityEngine;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Controller;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts
{
    public class UIPoolManager
    {
        static bool IsLoaded;

        public static void LoadPoolManager()
        {
            if(IsLoaded)
            {
                return;
            }

            IsLoaded = true;
        }
    }
}
