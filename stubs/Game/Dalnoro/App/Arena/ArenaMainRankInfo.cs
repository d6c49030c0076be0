// Stand-in for the client's ArenaMainRankInfo: a UI part that keeps what it is given; drawing does nothing.
// Left empty: RefresuUI (drawing; src's patches call the original and read nothing it sets).
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class ArenaMainRankInfo : MonoBehaviour
    {
        public void RefresuUI()
        {
        }
    }
}
