// Stand-in for the client's UserSimpleInfoContainer: holds the fields the hot-fix reads.
// Left empty: Awake, OnEnable (Unity messages; their patches read nothing they do).
using UnityEngine;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class UserSimpleInfoContainer : MonoBehaviour
    {
        public void Awake()
        { }
        public void OnEnable()
        { }
    }
}
