/*
 * Shows one boss bonus-reward row: the reward icons, a description with the stage name, and either
 * a claimed marker or a claim button that is grayed unless the stage has been reached. Init takes
 * the sub-info and the passed-level definition from the loop info's extended dictionary, and
 * RefreshUI redraws the row from them. A click checks the claimed state and stage progress before
 * calling HotAdventureHandler.ReqGetBossAward. The OnGetAdeventureBossAward event is subscribed
 * only while the row is enabled, and it redraws the row whose sub-info object matches. The stage
 * check appears in both OnGetClick and RefreshUI, and both copies must stay the same so the
 * button's gray state matches what a click does.
 */
using System;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// BOSS奖励item
    /// </summary>
    public class DuplicateAwardItem : Hotfix.IGameHotFixLoopItemInterface
    {
        private UILabel _desLabel;
        private UIGrid _grid;
        private UIWidget _getButton;
        private GameObject _geted;

        /// <summary>
        /// Icons created for this row are kept across refreshes and reused by index; surplus icons
        /// are hidden, not released.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        private Hotfix.DuplicateBossExAwardSubInfo _info;
        private Defined.LevelDefinition _curDef;

        public override void Awake()
        {
            _desLabel = gameObject.transform.Find("DesLabel").GetComponent<UILabel>();
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
            _getButton = gameObject.transform.Find("GetButton").GetComponent<UIWidget>();
            _geted = gameObject.transform.Find("Geted").gameObject;
        }

        public override void Init(object obj)
        {
            var info = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            // Cleared before reading so that a reused item whose dictionary has no curDef counts
            // as having no passed stage, instead of keeping the previous row's value.
            _curDef = null;
            if (info.hotfixExtendedDict != null)
            {
                object infoObj;
                if (info.hotfixExtendedDict.TryGetValue("info", out infoObj))
                {
                    _info = infoObj as Hotfix.DuplicateBossExAwardSubInfo;
                }

                object curDefObj;
                if (info.hotfixExtendedDict.TryGetValue("curDef", out curDefObj))
                {
                    _curDef = curDefObj as Defined.LevelDefinition;
                }
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes exactly the handlers that OnEnable adds, so a disabled row does not handle
            // clicks twice after it is re-enabled and does not refresh on award events.
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            Hotfix.HotAdventureHandler.OnGetAdeventureBossAward -= OnGetBossAward;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            Hotfix.HotAdventureHandler.OnGetAdeventureBossAward += OnGetBossAward;
        }

        private void OnGetBossAward(Hotfix.DuplicateBossExAwardSubInfo info)
        {
            // Reference comparison: only the row holding the very sub-info object passed with the
            // event redraws.
            if (_info != null && _info == info)
            {
                RefreshUI();
            }
        }

        private void OnGetClick(GameObject go)
        {
            // The claimed state is checked first, so a claimed row shows the claimed tip even when
            // _curDef is null.
            if (_info.isGet)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("奖励已领取"), 1f);
                return;
            }

            if (_curDef == null)
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("关卡未通关"), 1f);
                return;
            }

            // A stage counts as reached when the award's stage is at or before the passed one,
            // ordered by sectionId and then id. For example, with the passed stage at section 2,
            // id 7, awards at section 2, id 5 or section 1, id 9 can be claimed, while section 2,
            // id 8 or section 3, id 1 cannot.
            if (_info.def.sectionId < _curDef.sectionId || (_info.def.sectionId == _curDef.sectionId && _info.def.id <= _curDef.id))
            {
                Hotfix.HotAdventureHandler.ReqGetBossAward(_info);
            }
            else
            {
                UIManager.ShowFloatTips(Defined.LangDefined.GetText("关卡未通关"), 1f);
            }
        }

        public override void OnItemSelected(bool flag)
        {   
            
        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            RefreshList();
        }

        private void RefreshList()
        {
            // Reuses icon i when one exists, otherwise takes a new one from the icon cache under
            // the grid. Showing 3 rewards and then 2 keeps the first two icons and hides the third
            // in the loop below.
            for (int i = 0; i < _info.def.exList.list.Count; i++)
            {
                CommonIcon icon = null;
                if (i < _iconList.Count)
                {
                    icon = _iconList[i];
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(icon);
                }
                Defined.AwardInfoDefinition awardInfo = _info.def.exList.list[i];
                // Added once per icon so that drags starting on an icon still reach the enclosing
                // scroll view.
                if (icon.GetComponent<UIDragScrollView>() == null)
                {
                    icon.AddComponent<UIDragScrollView>();
                }
                UIUtil.UpdateIconShow(icon, awardInfo.id, awardInfo.type, awardInfo.count, false, icon.gameObject, TipsTriggerType.ClickAndLongPress, (byte)TipsSourceType.Bag);
                // Claimed rewards draw their icons in the selected state.
                icon.isSelect = _info.isGet;
            }
            var pooledIcons = _iconList.GetList();
            for (int i = _info.def.exList.list.Count; i < pooledIcons.Count; i++)
            {
                if (pooledIcons[i] != null)
                {
                    pooledIcons[i].gameObject.SetActive(false);
                }
            }

            _desLabel.text = string.Format(Defined.LangDefined.GetText("通关{0}"), _info.def.name);
            // Called after the activation changes so hidden icons leave no gaps.
            _grid.Reposition();

            if (_info.isGet)
            {
                _geted.SetActive(true);
                _getButton.gameObject.SetActive(false);
                gameObject.name = "DuplicateAwardItem";
            }
            else
            {
                _geted.SetActive(false);
                _getButton.gameObject.SetActive(true);

                if (_curDef == null)
                {
                    _getButton.SetGray(true);
                    gameObject.name = "DuplicateAwardItem";
                }
                else
                {
                    if (_info.def.sectionId < _curDef.sectionId || (_info.def.sectionId == _curDef.sectionId && _info.def.id <= _curDef.id))
                    {
                        _getButton.SetGray(false);
                        // Only a claimable row carries the name GuideItem. Every other branch sets
                        // the name back, which matters because rows are reused for different data.
                        gameObject.name = "GuideItem";
                    }
                    else
                    {
                        _getButton.SetGray(true);
                        gameObject.name = "DuplicateAwardItem";
                    }
                }
            }
        }

        public override void Start()
        {

        }
    }
}
