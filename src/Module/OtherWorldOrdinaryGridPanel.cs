/*
 * Shows one ordinary map cell before a fight. Init takes an OtherWorldBack and fills the nested
 * OtherWorldFormationGroup with the cell's level and the reward label with the coin amount. The
 * fight button opens FightSettingPanel2. When the player confirms there, the chosen FightParam is
 * stored on the OtherWorldBack and passed to its OnFightBack callback.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App.Net;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    public class OtherWorldOrdinaryGridPanel : IGameHotFixPanelInterface
    {
        UILabel _awardLabel;
        OtherWorldFormationGroup _group;

        GameObject _fightButton;

        OtherWorldBack _back;

        public override void Awake()
        {
            _awardLabel = transform.Find("AwardLabel").GetComponent<UILabel>();
            //按钮
            _fightButton = transform.Find("FightButton").gameObject;
            //队伍展示
            HotfixItem item = transform.Find("Monster").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(OtherWorldFormationGroup).Name);
            // The formation display is a hot-fix item created at runtime under Monster and reached
            // through its panel.
            _group = item.panel as OtherWorldFormationGroup;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _back = obj as OtherWorldBack;

            _group.Init(_back.posInfo.levelDef);

            // Prize type 1 is looked up by the current difficulty. The label shows coin times
            // profitAddition with fractions dropped, so 200 with 1.5 gives 300. Without a prize
            // definition the label keeps its previous text.
            OtherWorldPrizeSubDefinition prizeDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndDifficulty(1, OtherWorldManager.difficultyId);
            if (prizeDef != null)
            {
                _awardLabel.text = string.Format(LangDefined.GetText("异界晶石产出+{0}"), ((int)(prizeDef.coin * OtherWorldManager.profitAddition)).ToString());
            }
        }

        /// <summary>
        /// 按钮关闭
        /// </summary>
        /// <param name="button"></param>
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            // The back object is dropped on disable, so every showing needs a fresh Init before
            // the fight callback can use it.
            _back = null;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
        }

        private void OnFightClick(GameObject go)
        {
            // With no action points left the player gets a tip, and the setting panel does not
            // open.
            if (OtherWorldManager.actionLeftTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日行动点不足,无法挑战"), 1f);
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

            _back.fightParam = obj;

            if (_back.OnFightBack != null)
            {
                _back.OnFightBack(_back);
            }
        }

        public override void Start()
        {
        }
    }
}
