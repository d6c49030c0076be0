// Stand-in for the client's DisplayHeroGroup: holds the fields the hot-fix reads.
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;

public class DisplayHeroGroup : MonoBehaviour
{
    private int RankCompare(DisplayHeroInfo p0, DisplayHeroInfo p1)
    { return default; }
    private Dictionary<int, List<DisplayHeroInfo>> _infoDict = new Dictionary<int, List<DisplayHeroInfo>>();
    public List<DisplayHeroInfo> FilterHeroInfoList(List<DisplayHeroInfo> p0, object p1)
    { return default; }
    public List<DisplayHeroInfo> GetAll()
    { return default; }

    public void Init()
    {
    }
}
