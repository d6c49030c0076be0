/*
 * Shows an elite enemy map point: its formation, the coin reward of the type 2 prize for the
 * current difficulty, and the boss model of the point's level. Init reads everything from the
 * OtherWorldBack passed by the caller. The fight button, active only between OnEnable and
 * OnDisable, checks action points, opens the fight setup panel and hands the chosen parameters
 * back through OtherWorldBack.OnFightBack.
 */
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class OtherWorldElitePanel : IGameHotFixPanelInterface
    {
        private UILabel _awardLabel;

        private OtherWorldFormationGroup _group;
        private GameObject               _fightButton;
        private UIModelView              _model;
        private OtherWorldBack _back;

        public override void Awake()
        {
            _awardLabel  = transform.Find("AwardLabel").GetComponent<UILabel>();
            _fightButton = transform.Find("FightButton").gameObject;

            var item = transform.Find("Monster").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(OtherWorldFormationGroup).Name);
            _group = item.panel as OtherWorldFormationGroup;

            _model = transform.Find("Model").AddComponent<UIModelView>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _back = obj as OtherWorldBack;
            _group.Init(_back.posInfo.levelDef);

            var pDef = OtherWorldDefined.GetInstance()
                                        .GetOnePrizeByTypeAndDifficulty(2,
                                                                        OtherWorldManager
                                                                           .difficultyId);
            // When no prize matches, the label keeps its earlier text. The coin is scaled by the
            // profit addition and truncated, so 40 coins at 1.5 shows 60.
            if (pDef != null)
            {
                _awardLabel.text = string.Format(LangDefined.GetText("异界晶石产出+{0}"), ((int)(pDef.coin * OtherWorldManager.profitAddition)).ToString());
            }

            // A level without a boss clears the model, while a boss id with no monster definition
            // leaves the previous model in place.
            if (_back.posInfo.levelDef != null && _back.posInfo.levelDef.bossId != 0)
            {
                var def = MonsterDefined.GetInstance()
                                        .GetMonsterDefinition(_back.posInfo.levelDef.bossId);
                if (def != null)
                {
                    _model.InitNew(def.unitId, def.rank, 100, null, null, "idle");
                }
            }
            else
            {
                _model.Clear();
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // This pairs with OnEnable, so repeated enabling does not stack click handlers.
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
        }

        private void OnFightClick(GameObject go)
        {
            if (OtherWorldManager.actionLeftTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日行动点不足,无法挑战"),
                                        1f);
                return;
            }

            var param = new App.Fight.FightParam(118, null);
            param.isSaveMode = false;

            param.goCallBack += OnGoCallBack;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        /// <summary>
        /// Hides the setup panel before handing the parameters to OnFightBack, which may be null.
        /// </summary>
        private void OnGoCallBack(App.Fight.FightParam obj)
        {
            UIManager.HideModule("FightSettingPanel2", true);
            _back.fightParam = obj;
            _back.OnFightBack?.Invoke(_back);
        }

        public override void Start()
        {
        }
    }
}
