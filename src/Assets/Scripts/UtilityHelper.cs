/*
 * Returns the StreamingAssets folder under Unity's data path, ending in a slash.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class UtilityHelper
    {
        public static string GetWriteAblePath()
        {
            return Application.dataPath + "/StreamingAssets/";
        }
    }
}
