// Stand-in for the client's FriendInfoFormationGroup: holds the fields the hot-fix reads; its parts are filled on Awake.
// Left empty: Clear, Init, OnDisable, Refresh (src's patches replace them).
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class FriendInfoFormationGroup : MonoBehaviour
    {
        private void Awake()
        {
            ViewParts.Fill(this);
        }
        public void Clear()
        { }
        public void Init(List<HeroInfo> heroInfoList, int iconSize= 86, int rank= -1)
        { }
        public void OnDisable()
        { }
        public void Refresh()
        { }
        private ListCache<CommonIcon> _fightHeroItemList;
        private List<HeroInfo> _heroInfoList = new List<HeroInfo>();
        private int _iconSize;
        private UILabel _rankLabel;
    }
}
