// Stand-in for the client's DisplayHeroSV: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DisplayHeroSV : MonoBehaviour
    {
        private int _viewCount;
        public List<DisplayHeroInfo> datasList = new List<DisplayHeroInfo>();
        public int selectIndex = -1;

        public void Init(List<DisplayHeroInfo> list, int selectIndex = -1, bool keepPosition = false)
        {
            datasList = list ?? new List<DisplayHeroInfo>();
            this.selectIndex = selectIndex;
        }
        public void ConfigScrollView(object p0, object p1, float p2, float p3, float p4, int p5, bool p6)
        { }
    }
}
