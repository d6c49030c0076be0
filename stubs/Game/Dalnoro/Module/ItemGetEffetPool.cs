// Stand-in for the client's ItemGetEffetPool: a pool of item-get effects under one root object.
// Left empty: OnDestory (src's patch replaces it whole).
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemGetEffetPool
    {
        public GameObject gameObject;

        public void OnDestory()
        {
        }

        public List<GameObject> effectList = new List<GameObject>();
        public GameObject ItemGetItemEffect;
    }
}
