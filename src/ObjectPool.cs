/*
 * Reuses instances of a prefab. Awake creates initialCount inactive copies under parent.
 * GetAvailableObject activates and returns the first inactive one, or creates a new, active one.
 * An object goes back to the pool when it is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public GameObject prefab;

    public GameObject parent;

    public List<MonoBehaviour> controllerPool;

    public int initialCount;

    private void Awake()
    {
        for (int i = 0; i < initialCount; i++)
        {
            InstantiateObject(true);
        }
    }

    /// <summary>
    /// The search is linear and returns the earliest inactive entry in the list.
    /// </summary>
    public MonoBehaviour GetAvailableObject()
    {
        for (int i = 0; i < controllerPool.Count; i++)
        {
            if (!controllerPool[i].gameObject.activeInHierarchy)
            {
                controllerPool[i].gameObject.SetActive(true);
                return controllerPool[i];
            }
        }
        return InstantiateObject(false);
    }

    private MonoBehaviour InstantiateObject(bool deactivate)
    {
        var go = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        go.transform.parent = parent.transform;
        // Stores a MonoBehaviour taken from the instance's root object as the pool entry.
        var controller = go.GetComponent<MonoBehaviour>();
        controllerPool.Add(controller);
        if (deactivate)
        {
            controller.gameObject.SetActive(false);
        }
        return controller;
    }
}
