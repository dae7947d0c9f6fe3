using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of inactive objects, handed back out before new ones are made.
/// </summary>
public class RecycleStack
{
    private Stack<GameObject> stack = new Stack<GameObject>();

    public GameObject RetrieveOrCreate(GameObject prefab)
    {
        while (stack.Count > 0)
        {
            GameObject obj = stack.Pop();
            // Objects destroyed since they were recycled (e.g. by a scene load) are dropped.
            if (obj != null)
            {
                obj.SetActive(true);
                return obj;
            }
        }
        return Object.Instantiate(prefab);
    }

    public void Recycle(GameObject obj)
    {
        obj.SetActive(false);
        stack.Push(obj);
    }

    public void Clear()
    {
        stack.Clear();
    }
}
