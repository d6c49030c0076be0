// Stand-in for the client's GachaNewPanel: the draw panel; its parts are filled on Awake, its tabs are the GachaNewTabIconItems under it, and its patched methods have plain bodies.
// Left empty: Refresh (drawing).
using System.Collections.Generic;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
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

        private byte _centerEffect;

        public void Awake()
        {
            ViewParts.Fill(this);
            // Not a part: the tab chosen, none until OnChangeIndex.
            _curSelectTab = null;
        }

        private void Refresh(bool reset)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void OnClickOnce(GameObject go)
        {
        }

        public void OnClickTen(GameObject go)
        {
        }

        public void OnGachaHeroComplete(byte type, int times, List<GachaResultItemInfo> getList)
        {
        }

        public void RefreshButtons()
        {
        }

        public void OnChangeIndex(GachaNewTabIconItem nowGachaType)
        {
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
