// Stand-in for the client's SkinPreviewGroup: holds the fields the hot-fix reads.
// Left empty: OnPayClick (click handler; its patch reads nothing it does).
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SkinPreviewGroup : MonoBehaviour
    {
        public void OnPayClick(GameObject go)
        { }
        private DateTime _lastPayTime;
    }
}
