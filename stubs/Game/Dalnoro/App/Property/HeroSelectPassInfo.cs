// Stand-in for the client's HeroSelectPassInfo: holds the fields the hot-fix reads.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Property
{
    public class HeroSelectPassInfo
    {
        public List<HeroInfo> heroList = new List<HeroInfo>();
        public Func<HeroInfo, bool> IsHeroChoose;
        public Action<HeroInfo> OnHeroChoose;
        public object OnItemRefresh;
        public Comparison<HeroInfo> sortComparison;
    }
}
