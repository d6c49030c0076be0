// Stand-in for the client's PrefabMount: the prefabs a view keeps by name; a prefab that is not here is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class PrefabMount : MonoBehaviour
    {
        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        public GameObject GetGameObject(string key)
        {
            GameObject prefab;
            if (!_prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                prefab = GameObject.CreatePlaceholderAsset(key);
                _prefabs[key] = prefab;
            }
            return prefab;
        }
    }
}
