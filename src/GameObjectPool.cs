using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Saving memory by creating a limited number of objects
// Preferred over creating and destroying them over and over
public class GameObjectPool<T>
{
    /// <summary>
    /// Extra objects returned once the queue holds 100 are not kept.
    /// </summary>
    public const int MAX_POOL_SIZE = 100;

    public GameObject prefab;
    public Queue<T> pool = new Queue<T>();

    public GameObjectPool(GameObject _prefab)
    {
        prefab = _prefab;
    }

    /// <summary>
    /// Builds a new unparented instance only when the queue is empty.
    /// </summary>
    public T Get()
    {
        if (pool.Count < 1)
        {
            return GameObject.Instantiate<GameObject>(prefab, null).GetComponent<T>();
        }
        else
        {
            return pool.Dequeue();
        }
    }

    public void Put(T _obj)
    {
        if (pool.Count < MAX_POOL_SIZE)
        {
            pool.Enqueue(_obj);
        }
    }
}
