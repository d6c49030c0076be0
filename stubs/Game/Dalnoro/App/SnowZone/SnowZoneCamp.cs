// Stand-in for the client's SnowZoneCamp: holds the fields the hot-fix reads.
using UnityEngine;
using System;

namespace Dalnoro.App.SnowZone
{
    public class SnowZoneCamp : MonoBehaviour
    {
        public object commonGroup;
        public event Action OnBgChange;
        public event Action OnFight;
        public object SnowRankinglistItem;
        public void Init(byte p0)
        { }
    }
}
