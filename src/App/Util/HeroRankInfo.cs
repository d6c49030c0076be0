/*
 * Holds an id together with a full hero list and the subset already selected from it.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Util
{
    public class HeroRankInfo
    {
        public uint id;
        //所有的武将
        public List<HeroInfo> list = new List<HeroInfo>();
        //已经选择的武将
        public List<HeroInfo> selectlist = new List<HeroInfo>();
    }
}
