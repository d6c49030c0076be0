// Stand-in for the client's DisplayHeroGroup: the hero gallery's heroes by camp.
// Left empty: Init (src's patch replaces it).
using System;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;

public class DisplayHeroGroup : MonoBehaviour
{
    // Higher rank first.
    private int RankCompare(DisplayHeroInfo a, DisplayHeroInfo b)
    {
        return b.rank.CompareTo(a.rank);
    }
    private Dictionary<int, List<DisplayHeroInfo>> _infoDict = new Dictionary<int, List<DisplayHeroInfo>>();
    // The heroes of the given profession; no job (null or 0) keeps them all.
    public List<DisplayHeroInfo> FilterHeroInfoList(List<DisplayHeroInfo> list, object job)
    {
        int pro = job == null ? 0 : Convert.ToInt32(job);
        return pro == 0 ? new List<DisplayHeroInfo>(list) : list.FindAll(p => p.unitDef.profession == pro);
    }
    public List<DisplayHeroInfo> GetAll()
    {
        List<DisplayHeroInfo> all = new List<DisplayHeroInfo>();
        foreach (List<DisplayHeroInfo> list in _infoDict.Values)
        {
            all.AddRange(list);
        }
        return all;
    }

    public void Init()
    {
    }
}
