// Stand-in for the client's GachaNewPanel: the draw panel; its parts are filled on Awake, its tabs are the GachaNewTabIconItems under it, and its patched methods have plain bodies.
// The prefab's tabs: one per gacha table row ("Tab" and the draw type: the stand-in's own names), made on Awake. The
// animation's skip button is _jumpGachaBtn (the stand-in's own name, after its handler OnClickJumpGacha: src names none).
// A draw's result (OnGachaHeroComplete) starts the draw's animation (AniStart).
// Left empty: Refresh (drawing); AniStart, OnClickScoreBtn, AddRedPoint (src's patches replace them whole); RefreshButtons
// (drawing); PlayGachaEffect, OnClickJumpGacha, EggAniFinish (effects: the draw's animation).
using System.Collections.Generic;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GachaNewPanel : BasePanel
    {
        private ButtonGroup _gacha10Btn;
        private GachaNewTabIconItem _curSelectTab;
        private UIDynamicLoader _eggLoader;
        private ScoreGachaPanel _scoreGacha;
        private Animation _effectAnimation;
        private List<GachaNewTabIconItem> _tabItemList;
        private Animation _eggAnimator;
        private ButtonGroup _gachaBtn;
        private GameObject _jumpGachaBtn;

        private byte _centerEffect;

        public void Awake()
        {
            ViewParts.Fill(this);
            // Not a part: the tab chosen, none until OnChangeIndex.
            _curSelectTab = null;
            foreach (GachaDefinition def in GachaDefined.GetInstance().list)
            {
                if (GetItem(def.gachaType) == null)
                {
                    transform.Find("Tab" + def.gachaType).gameObject.AddComponent<GachaNewTabIconItem>().gachaType = def.gachaType;
                }
            }
            UIEventListener.Get(_gachaBtn.gameObject).onClick += OnClickOnce;
            UIEventListener.Get(_gacha10Btn.gameObject).onClick += OnClickTen;
            UIEventListener.Get(_jumpGachaBtn).onClick += OnClickJumpGacha;
        }

        private void Refresh(bool reset)
        {
        }

        // The tabs under the panel whose pool the player has (GachaManager's), each given its pool, the others hidden; the
        // one of the draw type asked (a byte) chosen, else the first.
        public override void Init(object obj = null, bool isResume = false)
        {
            _tabItemList.Clear();
            GachaNewTabIconItem chosen = null;
            foreach (GachaNewTabIconItem tab in GetComponentsInChildren<GachaNewTabIconItem>(true))
            {
                GachaInfo info = GachaManager.GetGachaInfo(tab.gachaType);
                tab.gameObject.SetActive(info != null);
                if (info == null)
                {
                    continue;
                }
                tab.Init(info);
                _tabItemList.Add(tab);
                if (obj is byte && tab.gachaType == (byte)obj)
                {
                    chosen = tab;
                }
            }
            if (chosen == null && _tabItemList.Count > 0)
            {
                chosen = _tabItemList[0];
            }
            OnChangeIndex(chosen);
        }

        // While shown, the panel hears each draw's result.
        public void OnEnable()
        {
            GachaManager.OnLotteryHeroComplete += OnGachaHeroComplete;
        }

        public void OnDisable()
        {
            GachaManager.OnLotteryHeroComplete -= OnGachaHeroComplete;
        }

        // A draw of the chosen tab's pool, once or ten times: the lottery request (GachaManager's).
        public void OnClickOnce(GameObject go)
        {
            if (_curSelectTab != null && _curSelectTab.info != null)
            {
                GachaManager.RequestApproachHero(_curSelectTab.info.type, 1);
            }
        }

        public void OnClickTen(GameObject go)
        {
            if (_curSelectTab != null && _curSelectTab.info != null)
            {
                GachaManager.RequestApproachHero(_curSelectTab.info.type, 10);
            }
        }

        public void OnGachaHeroComplete(byte type, int times, List<GachaResultItemInfo> getList)
        {
            AniStart();
        }

        public void RefreshButtons()
        {
        }

        public void OnChangeIndex(GachaNewTabIconItem nowGachaType)
        {
            _curSelectTab = nowGachaType;
        }

        public void AniStart()
        {
        }

        public void PlayGachaEffect()
        {
        }

        public void OnClickJumpGacha(GameObject gameObject = null)
        {
        }

        public void EggAniFinish()
        {
        }

        public void OnClickScoreBtn(GameObject button)
        {
        }

        public void AddRedPoint()
        {
        }

        // The tab of the given draw type among the panel's tabs.
        public GachaNewTabIconItem GetItem(byte gachaType)
        {
            foreach (GachaNewTabIconItem item in GetComponentsInChildren<GachaNewTabIconItem>(true))
            {
                if (item.gachaType == gachaType)
                {
                    return item;
                }
            }
            return null;
        }

        public void OpenCenterEffect(byte gachaType)
        {
            _centerEffect = gachaType;
        }

        public void CloseAllCenterEffect()
        {
            _centerEffect = 0;
        }
    }
}
