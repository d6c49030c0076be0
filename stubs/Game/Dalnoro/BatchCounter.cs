// Stand-in for the client's BatchCounter: a UI part that keeps what it is given; drawing does nothing.
using System;
using UnityEngine;

namespace Dalnoro
{
    public class BatchCounter : MonoBehaviour
    {
        public int CurrentValue;
        public int maxCount;
        public Action onChangeBack;
        public int minCount;
        public bool isFresh;
    }
}
