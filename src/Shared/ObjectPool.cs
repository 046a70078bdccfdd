using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of one prefab under a parent. Pop hands one out and lists it in UsingList; Push
/// deactivates it and takes it out of UsingList. An empty pool grows by growBy.
/// </summary>
public class ObjectPool<T> where T : Component
{
    private GameObject prefab;
    private int growBy;
    private Transform parent;
    private bool worldPositionStays;
    private List<T> freeList = new List<T>();

    public List<T> UsingList = new List<T>();

    public void Init(GameObject _prefab, int initialCount, int _growBy, Transform _parent, bool _worldPositionStays)
    {
        prefab = _prefab;
        growBy = _growBy;
        parent = _parent;
        worldPositionStays = _worldPositionStays;
        Grow(initialCount);
    }

    private void Grow(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var obj = Object.Instantiate(prefab, parent, worldPositionStays);
            obj.SetActive(false);
            freeList.Add(obj.GetComponent<T>());
        }
    }

    public T Pop(bool active)
    {
        if (freeList.Count == 0)
        {
            Grow(growBy);
        }
        var item = freeList[freeList.Count - 1];
        freeList.RemoveAt(freeList.Count - 1);
        UsingList.Add(item);
        item.gameObject.SetActive(active);
        return item;
    }

    public void Push(T item)
    {
        item.gameObject.SetActive(false);
        UsingList.Remove(item);
        if (!freeList.Contains(item))
        {
            freeList.Add(item);
        }
    }

    /// <summary>Returns an item to the pool, as Push.</summary>
    public void Recycle(T item)
    {
        Push(item);
    }
}
