using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool by template name. LoadPools copies the children of a resource root as templates
/// under a manager object that survives scene loads and pre-creates copies of each; SpawnObject
/// hands out a free copy (a new one when all are in use) and DespawnObject takes it back inactive.
/// </summary>
public class ObjectPoolManager
{
    private GameObject manager;

    private readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

    private readonly Dictionary<string, List<GameObject>> freeObjects = new Dictionary<string, List<GameObject>>();

    private readonly List<GameObject> spawnedObjects = new List<GameObject>();

    /// <summary>
    /// Template name of every object made by this pool.
    /// </summary>
    private readonly Dictionary<GameObject, string> objectNames = new Dictionary<GameObject, string>();

    /// <summary>
    /// Takes every child of resourceRoot as a template (names already loaded are kept) and makes
    /// poolSize inactive copies of each under the manager object named poolName.
    /// </summary>
    public void LoadPools(string poolName, int poolSize, Transform resourceRoot)
    {
        GameObject root = GetOrCreateManager(poolName);
        if (resourceRoot == null)
        {
            return;
        }
        var sources = new List<Transform>();
        for (int i = 0; i < resourceRoot.childCount; i++)
        {
            sources.Add(resourceRoot.GetChild(i));
        }
        foreach (Transform source in sources)
        {
            string name = source.name;
            if (templates.ContainsKey(name) && templates[name] != null)
            {
                continue;
            }
            // The source is made inactive first, so the copies are not started by Instantiate.
            source.gameObject.SetActive(false);
            GameObject template = Object.Instantiate(source.gameObject, root.transform);
            template.name = name;
            templates[name] = template;
            if (!freeObjects.ContainsKey(name))
            {
                freeObjects.Add(name, new List<GameObject>());
            }
            for (int n = 0; n < poolSize; n++)
            {
                freeObjects[name].Add(CreateObject(name));
            }
        }
    }

    /// <summary>
    /// A free copy of the template, activated, under parent (or left under the manager); null when
    /// the pool has no such template.
    /// </summary>
    public GameObject SpawnObject(string name, Transform parent = null)
    {
        GameObject obj = SpawnObjectNotInit(name);
        if (obj == null)
        {
            return null;
        }
        if (parent != null)
        {
            obj.transform.SetParent(parent, false);
        }
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// A free copy of the template, still inactive and under the manager, with the template's
    /// local position, rotation and scale; null when the pool has no such template.
    /// </summary>
    public GameObject SpawnObjectNotInit(string name)
    {
        GameObject template = GetTemplate(name);
        if (template == null)
        {
            return null;
        }
        List<GameObject> free = freeObjects[name];
        free.RemoveAll(c => c == null);
        GameObject obj;
        if (free.Count > 0)
        {
            obj = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        else
        {
            obj = CreateObject(name);
        }
        obj.transform.localPosition = template.transform.localPosition;
        obj.transform.localRotation = template.transform.localRotation;
        obj.transform.localScale = template.transform.localScale;
        spawnedObjects.Add(obj);
        return obj;
    }

    /// <summary>
    /// Takes back a copy made by this pool: deactivated and put under the manager. False when the
    /// object does not belong to this pool.
    /// </summary>
    public bool DespawnObject(GameObject obj)
    {
        if (obj == null || !objectNames.ContainsKey(obj))
        {
            return false;
        }
        string name = objectNames[obj];
        spawnedObjects.Remove(obj);
        if (!freeObjects[name].Contains(obj))
        {
            obj.SetActive(false);
            if (manager != null)
            {
                obj.transform.SetParent(manager.transform, false);
            }
            freeObjects[name].Add(obj);
        }
        return true;
    }

    /// <summary>
    /// Whether obj is a free copy waiting in the pool.
    /// </summary>
    public bool IsInPool(GameObject obj)
    {
        if (obj == null || !objectNames.ContainsKey(obj))
        {
            return false;
        }
        return freeObjects[objectNames[obj]].Contains(obj);
    }

    /// <summary>
    /// Every copy handed out and not taken back (destroyed ones read as null).
    /// </summary>
    public List<GameObject> ListAllNotDespawnObject()
    {
        return new List<GameObject>(spawnedObjects);
    }

    /// <summary>
    /// The template of name, or null.
    /// </summary>
    public GameObject GetTemplate(string name)
    {
        GameObject template;
        if (string.IsNullOrEmpty(name) || !templates.TryGetValue(name, out template) || template == null)
        {
            return null;
        }
        return template;
    }

    /// <summary>
    /// The manager object that holds templates and free copies.
    /// </summary>
    public GameObject GetManager()
    {
        return manager;
    }

    /// <summary>
    /// Destroys the manager object with every template and copy under it and empties the pool.
    /// </summary>
    public void DeleteManager()
    {
        if (manager != null)
        {
            Object.Destroy(manager);
        }
        manager = null;
        templates.Clear();
        freeObjects.Clear();
        spawnedObjects.Clear();
        objectNames.Clear();
    }

    private GameObject GetOrCreateManager(string poolName)
    {
        if (manager == null)
        {
            // A manager destroyed with its scene leaves nothing usable behind.
            templates.Clear();
            freeObjects.Clear();
            spawnedObjects.Clear();
            objectNames.Clear();
            manager = new GameObject(poolName);
            Object.DontDestroyOnLoad(manager);
        }
        return manager;
    }

    private GameObject CreateObject(string name)
    {
        GameObject obj = Object.Instantiate(templates[name], manager.transform);
        obj.name = name;
        obj.SetActive(false);
        objectNames.Add(obj, name);
        return obj;
    }
}
