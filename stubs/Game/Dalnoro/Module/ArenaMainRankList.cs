// Stand-in for the client's ArenaMainRankList: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaMainRankList : MonoBehaviour
    {
        public UIScrollView scrollView;
    }
}
