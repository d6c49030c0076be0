// Stand-in for the client's SealLandPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (src's patch replaces it whole); Clear, SetAwardInfo (clearing and drawing the list and award
// icons; src reads nothing they set).
using System;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SealLandPanel : BasePanel
    {
        private SealLandScrollView _scrollView;
        private UILabel _fiffLabel;
        private ListCache<CommonIcon> _iconList;
        internal byte _camp;
        private GameObject _campTitle;
        private UISprite _campSp;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Clear()
        {
        }

        public void RefreshUI()
        {
        }

        public const int ShowNum = 3;
        public GameObject SealLandItem;
        public event Action OnCloseBack;

        public void SetAwardInfo(bool isPass)
        {
        }
    }
}
