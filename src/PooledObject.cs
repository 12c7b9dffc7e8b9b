/*
 * One pool entry keeps inactive copies of a prefab in poolList: Initialize makes poolCount copies
 * up front, PopFromPool hands out the front copy, making one first when the list is empty, and
 * PushToPool takes an item back and deactivates it. Popped items come out still inactive, so the
 * caller must activate them.
 */
using System.Collections.Generic;
using UnityEngine;

// 오브젝트 풀 한 항목 : 풀 번호, 원본 프리팹, 미리 만들어 둘 개수
[System.Serializable]
public class PooledObject
{
    public int poolItemNum = 0;
    public GameObject prefab = null;
    public int poolCount = 0;

    [SerializeField]
    private List<GameObject> poolList = new List<GameObject>();

    public void Initialize(Transform parent = null)
    {
        for (int i = 0; i < poolCount; i++)
        {
            poolList.Add(CreateItem(parent));
        }
    }

    public void PushToPool(GameObject item, Transform parent = null)
    {
        item.transform.SetParent(parent);
        item.SetActive(false);
        poolList.Add(item);
    }

    // 비어 있으면 하나 더 만들어서 내줌
    public GameObject PopFromPool(Transform parent = null)
    {
        if (poolList.Count == 0)
        {
            poolList.Add(CreateItem(parent));
        }

        GameObject item = poolList[0];
        // Taking from index 0 hands items out in the order they were added.
        poolList.RemoveAt(0);
        item.transform.SetParent(parent);

        return item;
    }

    private GameObject CreateItem(Transform parent = null)
    {
        GameObject item = Object.Instantiate(prefab);
        item.name = prefab.name;
        item.transform.SetParent(parent);
        item.SetActive(false);

        return item;
    }
}
