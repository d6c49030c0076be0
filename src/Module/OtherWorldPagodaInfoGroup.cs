/*
 * Shows the details of one tower floor. Init stores the level, fills the nested formation display,
 * looks up the floor's prize and redraws through RefreshUI, which the owning panel also calls
 * after a win. The fight button appears only for the next uncleared floor. A confirmed fight
 * setting is passed to the OtherWorldBack that the owner places in back.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    public class OtherWorldPagodaInfoGroup : IGameHotFixItemInterface
    {
        UILabel _awardLabel;
        OtherWorldFormationGroup _group;

        GameObject _fightButton;

        UIGrid _grid;

        LevelDefinition _levelDef;

        public OtherWorldDifficultyDefinition diffDef;
        

        /// <summary>
        /// Reward icons are pooled here and reused across floors; spare icons are hidden rather
        /// than removed.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        OtherWorldPrizeSubDefinition _pDef;
        public OtherWorldBack back;

        public override void Awake()
        {
            _awardLabel = transform.Find("AwardLabel").GetComponent<UILabel>();
            //按钮
            _fightButton = transform.Find("FightButton").gameObject;
            //队伍展示
            HotfixItem item = transform.Find("Monster").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(OtherWorldFormationGroup).Name);
            _group = item.panel as OtherWorldFormationGroup;
            _grid = transform.Find("AwardGrid").GetComponent<UIGrid>();
        }

        public void Init(LevelDefinition levelDef)
        {
            _levelDef = levelDef;

            _group.Init(_levelDef);

            // Prize type 4 is looked up by the floor's level id. The label shows coin times
            // profitAddition truncated to an int.
            _pDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndParam1(4, levelDef.id);
            if (_pDef != null)
            {
                _awardLabel.text = string.Format(LangDefined.GetText("异界晶石产出+{0}"), ((int)(_pDef.coin * OtherWorldManager.profitAddition)).ToString());
            }

            RefreshUI();
        }

        public void RefreshUI()
        {
            if (_levelDef == null)
            {
                return;
            }

            // Only the floor right after the highest cleared one can be fought: with pagodaId 3,
            // only level 4 shows the button.
            _fightButton.SetActive(_levelDef.id == OtherWorldManager.pagodaId + 1);

            // Without a prize definition the reward icons are left as they are.
            if (_pDef == null)
            {
                return;
            }

            //奖励
            ActivityItemList rewards = _pDef.award;
            int i = 0;
            for (i = 0; i < rewards.list.Count; i++)
            {
                AwardInfoDefinition def = rewards.list[i];

                CommonIcon icon;
                // The pool grows only when a floor has more rewards than existing icons. The new
                // icon is added to the list and then read back by index like the others.
                if (i >= _iconList.Count)
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(icon);
                }
                icon = _iconList[i];

                icon.gameObject.SetActive(true);
                icon.SetSize(90, 90, false);

                UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject);

                // Rewards of cleared floors, those with an id at or below pagodaId, are drawn as
                // selected.
                icon.isSelect = (_levelDef.id <= OtherWorldManager.pagodaId);
            }

            List<CommonIcon> icons = _iconList.GetList();
            // Icons beyond this floor's reward count are hidden, and the grid is repositioned so
            // the visible ones close up.
            for (i = rewards.list.Count; i < icons.Count; i++)
            {
                CommonIcon c = icons[i];
                if (c != null)
                {
                    c.gameObject.SetActive(false);
                }
            }
            _grid.Reposition();
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;

            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
        }

        private void OnFightClick(GameObject go)
        {
            // Cleared floors cannot be fought again, whatever the button shows.
            if (_levelDef.id <= OtherWorldManager.pagodaId)
            {
                return;
            }

            FightParam param = new FightParam(118, null, null);
            param.isSaveMode = false;
            param.goCallBack += OnGoCallBack;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        private void OnGoCallBack(FightParam obj)
        {

            UIManager.HideModule("FightSettingPanel2", true);

            back.fightParam = obj;

            if (back.OnFightBack != null)
            {
                back.OnFightBack(back);
            }
        }

        public override void Start()
        {
        }
    }
}
