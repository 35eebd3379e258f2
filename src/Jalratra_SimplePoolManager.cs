/*
 * Pools copies of one prefab under a parent. Spawn reactivates the first inactive copy it finds or
 * instantiates a new one. Despawn and DespawnAll only deactivate, so every copy stays in objList
 * for reuse and the pool only grows. The constructor can preload inactive copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class  Jalratra_SimplePoolManager
{
    public Transform parent;
    public GameObject dnaPrefab;
    public List<GameObject> objList = new List<GameObject>();

    public Jalratra_SimplePoolManager(GameObject _dnaPrefab,Transform _parent,int preLoadAmount=0)
    {
        dnaPrefab = _dnaPrefab;
        parent = _parent;
        for (int i = 0; i < preLoadAmount; i++)
        {
            Create(false);
        }
    }
    public GameObject Spawn()
    {
        for (int i = 0; i < objList.Count; i++)
        {
            // activeSelf checks only this object's own flag, not whether its parents are active.
            if (!objList[i].activeSelf)
            {
                objList[i].SetActive(true);
                return objList[i];
            }
        }
        return Create();
    }

    public void Despawn(GameObject go)
    {
        go.SetActive(false);
    }

    public void DespawnAll()
    {
        for (int i = 0; i < objList.Count; i++)
        {
            objList[i].SetActive(false);
        }
    }

    public GameObject Create(bool isActive = true)
    {
        
        // parent must be set, because parent.gameObject is read before AddChild's own null check.
        GameObject go = AddChild(parent.gameObject, dnaPrefab);
        objList.Add(go);
        go.SetActive(isActive);
        // The count is read after adding, so the first copy of a prefab named Coin is called "Coin
        // 0001".
        go.name = string.Format("{0} {1}", dnaPrefab.name, this.objList.Count.ToString("D4"));
        return go;
    }

    static public GameObject AddChild (GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            // After parenting, the local transform is reset so the copy sits at the parent's
            // origin with unit scale, and the copy takes the parent's layer.
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
