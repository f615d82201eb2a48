using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inactive copies of one object, handed out and taken back instead of being made and destroyed.
/// </summary>
public class MemoryPool : IDisposable
{
    List<GameObject> items = new List<GameObject>();
    GameObject original;

    public void Create(GameObject original, int count)
    {
        this.original = original;
        for (int i = 0; i < count; i++)
        {
            AddItem();
        }
    }

    GameObject AddItem()
    {
        GameObject item = UnityEngine.Object.Instantiate(original);
        item.SetActive(false);
        items.Add(item);
        return item;
    }

    /// <summary>
    /// Activates a free copy; when all are in use one more is made.
    /// </summary>
    public GameObject NewItem()
    {
        foreach (GameObject item in items)
        {
            if (!item.activeSelf)
            {
                item.SetActive(true);
                return item;
            }
        }
        GameObject added = AddItem();
        added.SetActive(true);
        return added;
    }

    public void RemoveItem(GameObject obj)
    {
        if (items.Contains(obj))
        {
            obj.SetActive(false);
        }
    }

    public void ClearItem()
    {
        foreach (GameObject item in items)
        {
            item.SetActive(false);
        }
    }

    public void Dispose()
    {
        foreach (GameObject item in items)
        {
            UnityEngine.Object.Destroy(item);
        }
        items.Clear();
    }
}
