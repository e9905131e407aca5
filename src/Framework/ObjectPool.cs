/*
 * Keeps one process-wide pool of inactive GameObject copies, keyed by string, so prefabs loaded
 * from Resources are reused instead of instantiated each time. Init sets the parent and empties
 * every table, so it must come before RegisterObject. RegisterObject loads a prefab and
 * pre-creates count copies. GetObject pops a free copy, or makes a new one when none is left.
 * ReturnObject deactivates a copy, reparents it and pushes it back onto its key's stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen
{
    public class ObjectPool
    {
        private static ObjectPool instance;

        private Transform parent;
        private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, Stack<GameObject>> freeObjects = new Dictionary<string, Stack<GameObject>>();
        /// <summary>
        /// Maps each copy this pool created to its key, so ReturnObject finds the right stack. An
        /// object made elsewhere has no entry, and ReturnObject throws on it.
        /// </summary>
        private readonly Dictionary<GameObject, string> keys = new Dictionary<GameObject, string>();

        public static ObjectPool GetInstance()
        {
            if (instance == null)
            {
                instance = new ObjectPool();
            }
            return instance;
        }

        public void Init(Transform parent)
        {
            this.parent = parent;
            prefabs.Clear();
            freeObjects.Clear();
            keys.Clear();
        }

        public void RegisterObject(string resourcePath, string key, int count)
        {
            prefabs[key] = Resources.Load<GameObject>(resourcePath);
            freeObjects[key] = new Stack<GameObject>();
            for (int i = 0; i < count; i++)
            {
                ReturnObject(CreateObject(key));
            }
        }

        public GameObject GetObject(string key)
        {
            Stack<GameObject> free = freeObjects[key];
            // Both branches give an inactive object, so the caller must activate it. An
            // unregistered key throws.
            return free.Count > 0 ? free.Pop() : CreateObject(key);
        }

        public void ReturnObject(GameObject obj)
        {
            obj.SetActive(false);
            obj.transform.SetParent(parent);
            freeObjects[keys[obj]].Push(obj);
        }

        private GameObject CreateObject(string key)
        {
            GameObject obj = Object.Instantiate(prefabs[key], parent);
            obj.SetActive(false);
            keys.Add(obj, key);
            return obj;
        }
    }
}
