// Stand-in for Path-o-logical Games' PoolManager (PathologicalGames.PoolManager / SpawnPoolsDict):
// the registry of named SpawnPools, filled by Pools.Create and emptied by Pools.Destroy or when a
// pool's GameObject is destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>
        /// The pool with this name; throws KeyNotFoundException when there is none.
        /// </summary>
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    throw new KeyNotFoundException("A pool with the name '" + poolName + "' was not found.");
                }
                return pool;
            }
        }

        private bool ContainsKey(string poolName)
        {
            SpawnPool pool;
            return pools.TryGetValue(poolName, out pool) && pool != null;
        }

        /// <summary>
        /// Creates a pool on a new GameObject named "&lt;poolName&gt;Pool".
        /// </summary>
        public SpawnPool Create(string poolName)
        {
            if (!CanCreate(poolName))
            {
                return null;
            }
            var owner = new GameObject(poolName + "Pool");
            return Create(poolName, owner);
        }

        /// <summary>
        /// Creates a pool as a SpawnPool component on the given GameObject; spawned instances are
        /// parented under that object.
        /// </summary>
        public SpawnPool Create(string poolName, GameObject owner)
        {
            if (!CanCreate(poolName))
            {
                return null;
            }
            var pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        /// <summary>
        /// Removes the pool and destroys its GameObject together with every instance it made.
        /// Returns false when no pool has this name.
        /// </summary>
        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!pools.TryGetValue(poolName, out pool))
            {
                Debug.LogError("PoolManager: no pool named '" + poolName + "' to destroy.");
                return false;
            }
            pools.Remove(poolName);
            if (pool != null)
            {
                pool.DestroyInstances();
                Object.Destroy(pool.gameObject);
            }
            return true;
        }

        internal void Forget(SpawnPool pool)
        {
            SpawnPool registered;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
            {
                pools.Remove(pool.poolName);
            }
        }

        private bool CanCreate(string poolName)
        {
            if (ContainsKey(poolName))
            {
                Debug.LogError("PoolManager: a pool with the name '" + poolName + "' already exists.");
                return false;
            }
            return true;
        }
    }
}
