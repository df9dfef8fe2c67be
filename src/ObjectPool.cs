using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    public readonly List<GameObject> objects = new List<GameObject>();

    private int next;

    public ObjectPool(GameObject prefab, int size)
    {
        for (int i = 0; prefab && i < size; i++)
        {
            GameObject obj = Object.Instantiate(prefab);
            obj.SetActive(false);
            objects.Add(obj);
        }
    }

    /// <summary>
    /// Hands out the next inactive object, placed and activated. With forceReuse, when all are in
    /// use, the oldest one handed out is taken back and handed out again.
    /// </summary>
    public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj, bool forceReuse)
    {
        obj = null;
        int count = objects.Count;
        for (int i = 0; i < count && !obj; i++)
        {
            GameObject candidate = objects[(next + i) % count];
            if (candidate && !candidate.activeSelf)
            {
                obj = candidate;
                next += i;
            }
        }

        if (!obj && forceReuse && count > 0)
        {
            obj = objects[next % count];
        }

        if (!obj)
        {
            return false;
        }

        next = (next + 1) % count;
        obj.SetActive(false);
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return true;
    }
}
