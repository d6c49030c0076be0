// Stand-in for the client's ItemGetEffetPool: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemGetEffetPool : MonoBehaviour
    {
        public void OnDestory()
        {
        }

        public List<GameObject> effectList = new List<GameObject>();
        public GameObject ItemGetItemEffect;
    }
}
