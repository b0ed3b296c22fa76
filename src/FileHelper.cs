/*
 * Supplies the folder that AppUI uses for cached image files, which is Unity's streaming assets
 * path.
 */
using UnityEngine;

public class FileHelper
{
    /// <summary>
    /// 读写路径
    /// </summary>
    /// <returns></returns>
    public static string GetWriteAblePath()
    {
        return Application.streamingAssetsPath;
    }
}
