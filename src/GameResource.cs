using System;
using UnityEngine;

/// <summary>
/// Loads assets from the built-in Resources folders; '\' in a path counts as '/'.
/// </summary>
public class GameResource
{
    public static UnityEngine.Object Load(string path)
    {
        return Resources.Load(NormalizePath(path));
    }

    public static UnityEngine.Object Load(string path, Type systemTypeInstance)
    {
        return Resources.Load(NormalizePath(path), systemTypeInstance);
    }

    private static string NormalizePath(string path)
    {
        return path == null ? null : path.Replace('\\', '/');
    }
}
