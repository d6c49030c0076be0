/*
 * A loop scroll cell that shows one hero. Init takes a HotfixCurrencyLoopBaseInfo, takes the
 * HeroInfo under the "hero" key of its extended dictionary, and names the GameObject by whether a
 * "guide" key exists. RefreshUI then draws the icon and shows the flag when the hero's passHotData
 * has IsAdd equal to "1".
 */
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FairArenaHeroListItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private GameObject _flag;
        public HeroInfo heroInfo{
            get{
                return _heroInfo;
            }
        }
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private HeroInfo _heroInfo;

        public override void Awake()
        {
            _flag = gameObject.transform.Find("Flag").gameObject;
        }


        public override void Init(object obj)
        {
            if (_icon == null)
            {
                // The icon component is created once and reused each time the cell is
                // re-initialized.
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("hero", out var HeroObj))
            {
                // Without a "hero" key, the hero from the previous Init is kept.
                _heroInfo = HeroObj as HeroInfo;
            }
            // Only the key's presence matters, not its value. FairArenaHeroListPanel adds it to
            // the first entry only.
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("guide", out var guideObj))
            {
                gameObject.name = "FairArenaHeroListItemGuide";
            }
            else
            {
                gameObject.name = "FairArenaHeroListItem";
            }

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }
        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            _icon.Init(_heroInfo);

            // A missing IsAdd key leaves isAdd null, so the flag is hidden.
            heroInfo.passHotData.TryGetValue("IsAdd", out string isAdd);

            if (isAdd == "1")
            {
                _flag.SetActive(true);
            }
            else
            {
                _flag.SetActive(false);
            }

        }
        public override void Start()
        {
        }
    }
}
