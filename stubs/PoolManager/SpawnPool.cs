// Stand-in for Path-o-logical Games' PathologicalGames.SpawnPool: Spawn clones a prefab with
// Object.Instantiate or reuses a despawned instance of the same prefab and activates it; Despawn
// (now or after some seconds) deactivates the instance and keeps it under the pool for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        private class Item
        {
            public Transform prefab;
            public Transform instance;
            public bool spawned;
            public float despawnIn = -1f;
        }

        private readonly List<Item> items = new List<Item>();

        public Transform Spawn(Transform prefab)
        {
            return Place(prefab, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Place(prefab, pos, rot);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Place(prefab.transform, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Takes a free instance of the prefab (or a new clone), puts it under the pool at pos/rot in
        /// world space and activates it.
        /// </summary>
        private Transform Place(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Item item = FindFree(prefab);
            if (item == null)
            {
                var clone = (GameObject)Object.Instantiate(prefab.gameObject);
                item = new Item { prefab = prefab, instance = clone.transform };
                items.Add(item);
            }

            item.spawned = true;
            item.despawnIn = -1f;

            Transform inst = item.instance;
            inst.SetParent(transform, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            Item item = FindItem(instance);
            return item != null && item.spawned;
        }

        /// <summary>
        /// Deactivates the instance and keeps it under the pool for the next Spawn of its prefab.
        /// </summary>
        public void Despawn(Transform instance)
        {
            Item item = FindItem(instance);
            if (item == null || !item.spawned)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not a spawned instance of this pool.");
                return;
            }
            item.spawned = false;
            item.despawnIn = -1f;
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }

        /// <summary>
        /// Despawns the instance after the given seconds of game time, unless it is despawned sooner.
        /// </summary>
        public void Despawn(Transform instance, float seconds)
        {
            Item item = FindItem(instance);
            if (item == null || !item.spawned)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not a spawned instance of this pool.");
                return;
            }
            item.despawnIn = Mathf.Max(0f, seconds);
        }

        public void DespawnAll()
        {
            foreach (Item item in items.ToArray())
            {
                if (item.spawned && item.instance != null)
                {
                    Despawn(item.instance);
                }
            }
        }

        private void Update()
        {
            foreach (Item item in items.ToArray())
            {
                if (!item.spawned || item.despawnIn < 0f)
                {
                    continue;
                }
                if (item.instance == null)
                {
                    item.despawnIn = -1f;
                    continue;
                }
                item.despawnIn -= Time.deltaTime;
                if (item.despawnIn <= 0f)
                {
                    Despawn(item.instance);
                }
            }
        }

        internal void DestroyInstances()
        {
            foreach (Item item in items)
            {
                if (item.instance != null)
                {
                    Object.Destroy(item.instance.gameObject);
                }
            }
            items.Clear();
        }

        private void OnDestroy()
        {
            DestroyInstances();
            PoolManager.Pools.Forget(this);
        }

        private Item FindFree(Transform prefab)
        {
            items.RemoveAll(i => i.instance == null);
            foreach (Item item in items)
            {
                if (!item.spawned && item.prefab == prefab)
                {
                    return item;
                }
            }
            return null;
        }

        private Item FindItem(Transform instance)
        {
            if (instance == null)
            {
                return null;
            }
            foreach (Item item in items)
            {
                if (ReferenceEquals(item.instance, instance))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
