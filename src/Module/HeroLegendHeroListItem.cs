/*
 * Draws one hero entry in a looped list for a legend period. Init takes a
 * HotfixCurrencyLoopBaseInfo whose extended dictionary supplies the hero under "hero" and the
 * period definition under "def". RefreshUI uses both to draw the icon and level. It reads the HP
 * bar from HeroLegendManager's record for that hero. It shows a flag naming the level node the
 * hero is currently assigned to. Init must run before RefreshUI, since RefreshUI dereferences
 * _icon, _heroInfo and _def.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
 {
     class HeroLegendHeroListItem : IGameHotFixLoopItemInterface
     {
         private CommonIcon _icon;
         private GameObject _flag;
         private HotfixCurrencyLoopBaseInfo _baseInfo;
         private HeroInfo _heroInfo;
         public HeroInfo heroInfo
         {
             get
             {
                 return _heroInfo;
             }
         }

        private UIProgressBar _hpBar;
        private UILabel fightLabel;
         /// <summary>
         /// Period definition taken from the "def" entry. It selects which cycle and level data the
         /// hero state is read from.
         /// </summary>
         public HeroLegendTimeDefintion _def;

        private UILabel _hpLabel;

        public override void Awake()
         {
            _flag = gameObject.transform.Find("Flag").gameObject;

            _hpBar = gameObject.transform.Find("HpBar").GetComponent<UIProgressBar>();
            _hpLabel= gameObject.transform.Find("perLabel").GetComponent<UILabel>();
            fightLabel = gameObject.transform.Find("Flag/_label").GetComponent<UILabel>();
             UIUtil.UpdatePanelOrder(_flag.GetComponent<UIPanel>(), 2);
         }

        public override void Init(object obj)
         {
             // Init can run again on the same item. The icon component is only added on the first
             // call and reused afterwards.
             if (_icon == null)
             {
                 _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
             }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object heroObj;
            // A missing key leaves the previous hero in place. A value of another type becomes
            // null through the as cast.
            if (_baseInfo.hotfixExtendedDict!=null&&_baseInfo.hotfixExtendedDict.TryGetValue("hero", out heroObj))
            {
                _heroInfo = heroObj as HeroInfo;
            }

            object defObj;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
            {
                _def = defObj as HeroLegendTimeDefintion;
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
            _icon.numLabel = _heroInfo.level.ToString();


            // Whether this definition is the current cycle decides which set of stored hero
            // records GetHeroInfo searches.
            bool isCurCycle = HeroLegendManager.IsCurCycle(_def.id);
            HeroPathHeroInfo hpInfo = HeroLegendManager.GetHeroInfo(heroInfo.uid, isCurCycle);
            if (hpInfo != null)
            {
                _hpBar.value = hpInfo.hpRatio;
                // The ratio is shown as a percentage with at most one decimal, for example 0.456
                // gives "45.6%" and 0.5 gives "50%".
                _hpLabel.text = (hpInfo.hpRatio * 100).ToString("0.#") + "%";
                // A hero at zero HP or below is drawn gray.
                if (hpInfo.hpRatio<=0)
                {
                    _icon.SetGray(true);
                }
                else
                {
                    _icon.SetGray(false);
                }
            }
            else
            {
                // With no stored record, the hero is shown at full HP and in color.
                _hpBar.value = 1;
                _hpLabel.text = "100%";
                _icon.SetGray(false);
            }
            

            // A nonzero result is the id of the level node the hero is placed on. Zero means the
            // hero is not placed on any node.
            uint dupId = HeroLegendManager.GetHeroState(heroInfo, _def.id);
            if (dupId != 0)
            {
                _flag.SetActive(true);
                // The flag text comes from that node's dupName in the period's level definition.
                HeroLegendLevelNodeDefintion levelDef = HeroLegendManager.GetDataById(_def.id).levelDef.GetNode(dupId);
                fightLabel.text = levelDef.dupName;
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
