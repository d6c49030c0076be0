// Stand-in for the client's DisplayHeroSV: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.Module
{
    public class DisplayHeroSV : MonoBehaviour
    {
        private int _viewCount;
        public void ConfigScrollView(object p0, object p1, float p2, float p3, float p4, int p5, bool p6)
        { }
    }
}
