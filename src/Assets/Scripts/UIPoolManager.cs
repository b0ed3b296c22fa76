using Assets.Scripts.GameObjects;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.UI.ControlCenter;
using Assets.Scripts.Model.Entity;
using DG.Tweening;
using Assets.Scripts.Model.Logic.EntityByDBManager;
using Assets.Scripts.Controller;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Enum;

namespace Assets.Scripts
{
    public class UIPoolManager
    {
        /// <summary>
        /// Set once on first call; later calls return immediately.
        /// </summary>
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
