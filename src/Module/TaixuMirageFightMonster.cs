/*
 * Shows a TaixuMirage fight event's boss, with its model, name, level, computed fight power,
 * remaining HP, drop icons and fight/continue buttons, and starts the fight flow from those
 * buttons. Init resolves the level definition from the event's id list and refreshes only when one
 * is found. Both buttons open FightSettingPanel2 through TryFight. The go callback of that panel
 * then sends the request through TaixuMirageManager, or, in guide mode, marks the event beaten
 * locally. The event state drives everything: -1 is a fresh challenge, 1 is beaten, and any other
 * value offers both a new fight and a continue.
 */
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Utils.Pool;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
namespace Dalnoro.Module
{
    public class TaixuMirageFightMonster : IGameHotFixItemInterface
    {
        UIModelView _model;
        UILabel _nameLabel;
        UILabel _levelLabel;
        UILabel _flghtLabel;

        UIGrid _buttonGrid;
        GameObject _fightButton;
        UILabel _fightLabel;
        GameObject _continueButton;

        UIScrollView _sv;
        UIGrid _grid;

        UIProgressBar _bar;
        UILabel _hpLabel;

        /// <summary>
        /// Set by Init. It stays null when idList has fewer than two ids or the lookup fails, and
        /// TryFight then returns without opening anything.
        /// </summary>
        LevelDefinition _levelDef;
        TaixuMirageFightInfo _info;

        /// <summary>
        /// Drop icons by slot. They are reused across calls in the same way as the other
        /// TaixuMirage icon grids.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        /// <summary>
        /// Owning panel, assigned from outside. When it is set, it is refreshed after a guide
        /// fight; a null value is skipped.
        /// </summary>
        public TaixuMirageFightPanel panel;

        public override void Awake()
        {
            _model = transform.Find("Model").AddComponent<UIModelView>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _flghtLabel = transform.Find("FightLabel").GetComponent<UILabel>();

            _buttonGrid = transform.Find("ButtonGrid").GetComponent<UIGrid>();
            _fightButton = _buttonGrid.transform.Find("FightButton").gameObject;
            _fightLabel = _fightButton.transform.Find("Label").GetComponent<UILabel>();
            _continueButton = _buttonGrid.transform.Find("ContinueButton").gameObject;

            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _hpLabel = _bar.transform.Find("HpLabel").GetComponent<UILabel>();
        }

        public void Init(TaixuMirageFightInfo info)
        {
            // Cleared first so that a failed lookup does not keep the previous event's level.
            _levelDef = null;
            _info = info;
            if (_info.idList.Count >= 2)
            {
                uint duplicateId = (uint)_info.idList[0];
                uint level = (uint)_info.idList[1];
                _levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(duplicateId, level);
            }
            // When no level is found, neither the labels nor the icons are touched, so they keep
            // their earlier content.
            if (_levelDef != null)
            {
                RefreshUI();
                RefreshIconList();
            }
        }

        private void RefreshIconList()
        {
            var dropIdList = new List<DropDefinition>();
            // Drops are gathered only when step is non-zero. With step 0 the list stays empty and
            // the loops below hide every icon slot.
            if (_levelDef != null && _info.step != 0 && _levelDef.drops != null)
            {
                for (int i = 0; i < _levelDef.drops.Length; i++)
                {
                    var drops = DropDefined.GetInstance().GetDropDefinitionList(_levelDef.drops[i]);
                    if (drops != null)
                    {
                        // Entries from all of the level's drop tables are concatenated in order,
                        // with empty entries removed.
                        dropIdList.AddRange(drops.FindAll(p => !p.isEmpty));
                    }
                }
            }
            for (int i = 0; i < dropIdList.Count; i++)
            {
                var def = dropIdList[i].GetDropDefinitionSpecificData();
                CommonIcon com = null;
                if (i < _iconList.Count)
                {
                    com = _iconList[i];
                    com.gameObject.SetActive(true);
                }
                else
                {
                    com = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(com);
                }
                com.SetSize(85, 85);
                // Guarded so that a reused icon does not get a second drag component.
                if (com.GetComponent<UIDragScrollView>() == null)
                    com.AddComponent<UIDragScrollView>();
                UIUtil.UpdateIconShow(com, def.itemId, def.type, def.number, false, com.gameObject, TipsTriggerType.NONE);
            }
            for (int i = dropIdList.Count; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            // Re-lays out the visible icons and scrolls back to the start after the show/hide
            // pass.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        private void RefreshUI()
        {
            if (_levelDef != null)
            {
                var mDef = MonsterDefined.GetInstance().GetMonsterDefinition(_levelDef.bossId);
                if (mDef != null)
                {
                    // The model is shown at a size of 70 here, while the map node uses 40.
                    _model.InitNew(mDef.unitId, mDef.rank, 70);
                    _nameLabel.text = mDef.name;
                    _levelLabel.text = mDef.level.ToString();
                    // Fight power is computed from the monster definition through GetMonsterFight,
                    // not read from a stored value.
                    _flghtLabel.text = GetMonsterFight(mDef).ToString();
                }

                //状态有：可挑战;已击败；可继续
                if (_info.state == -1)
                {
                    // State -1 is a fresh challenge: only the fight button shows, the model is in
                    // colour, and HP comes from hpList.
                    _fightButton.SetActive(true);
                    _continueButton.SetActive(false);
                    _fightLabel.text = LangDefined.GetText("挑战");
                    _model.SetGray(false);
                    RefreshHp();
                }
                else if (_info.state == 1)
                {
                    // State 1 is beaten: both buttons are hidden, the model is greyed, and the HP
                    // bar is forced to zero without reading hpList.
                    _fightButton.SetActive(false);
                    _continueButton.SetActive(false);
                    _model.SetGray(true);
                    _bar.value = 0;
                    _hpLabel.text = "0%";
                }
                else
                {
                    // Any other state shows both buttons, relabels fight as a retry, and reads HP
                    // from hpList.
                    _fightButton.SetActive(true);
                    _continueButton.SetActive(true);
                    _fightLabel.text = LangDefined.GetText("重新挑战");
                    _model.SetGray(false);
                    RefreshHp();
                }
                // The set of visible buttons may have changed, so the grid is laid out again.
                _buttonGrid.Reposition();
            }
        }

        private void RefreshHp()
        {
            // An empty hpList is treated as full health.
            if (_info.hpList.Count <= 0)
            {
                _bar.value = 1;
                _hpLabel.text = "100%";
                return;
            }
            var hpInfos = _info.hpList;
            // Totals are summed in long across all entries, and the ratio of totals gives the bar
            // value. For example, entries 300/1000 and 200/1000 give 500/2000 = 0.25, shown as
            // "25%". A ratio of 1/3 shows "33.3%", because the "0.#" format keeps at most one
            // decimal place.
            long hp = 0;
            long hpMax = 0;
            for(int i = 0; i < hpInfos.Count; i++)
            {
                hp += hpInfos[i].hp;
                hpMax += hpInfos[i].hpMax;
            }
            _bar.value = (float)hp / hpMax;
            _hpLabel.text = (_bar.value * 100).ToString("0.#") + "%";
        }

        /// <summary>
        /// Public helper that returns the fight power for the monster's fixed attributes at its
        /// level. A null definition gives 0.
        /// </summary>
        public static int GetMonsterFight(MonsterDefinition monsterDef)
        {
            if (monsterDef != null)
            {
                return UnitCalculateUtil.GetFightPower(GetMonsterAttr(monsterDef), monsterDef.level);
            }
            return 0;
        }

        private static DoubleTable GetMonsterAttr(MonsterDefinition monsterDef)
        {
            // Borrows a pooled UnitParam, fills it from the monster definition, builds the
            // attribute table, and then returns the param to the pool before the table is
            // returned.
            var param = PoolCache.GetObject<UnitParam>();
            param.unitId = monsterDef.unitId;
            param.level = monsterDef.level;
            param.rank = monsterDef.rank;
            param.advanced = monsterDef.advanced;
            param.monsterDataDef = monsterDef.dataDef;
            var ret = UnitAttributeUtil.CreateFixedAttribute(param);
            PoolCache.PutObject(param);
            return ret;
        }

        /// <summary>
        /// Only state 0 proceeds. It first requires movePonit to be above 0. It then shows a
        /// confirmation alert unless the no-alert time stored under ContinueFightConfirmNoAlert
        /// falls within today. Both the confirm path and the skip path call TryFight(true). State 1
        /// shows a tip, and state -1 does nothing.
        /// </summary>
        private void OnContinueClick(GameObject go)
        {
            if (_info != null)
            {
                if (_info.state == 0)
                {
                    if (TaixuMirageManager.movePonit <= 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("行动次数已耗尽,无法继续行动"));
                        return;
                    }
                    if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)TaixuMirageManager.PrefsEnumeration.ContinueFightConfirmNoAlert, 0)))
                    {
                        string message = LangDefined.GetText("继续将继承怪物上次挑战后剩余的血量，但会消耗1点行动力，是否继续?");
                        var info = new AlertInfo();
                        info.title = LangDefined.GetText("提示");
                        // extraData passes the check-box text and the same prefs key that
                        // GetNoAlertTime reads above.
                        info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)TaixuMirageManager.PrefsEnumeration.ContinueFightConfirmNoAlert };
                        info.message = message;
                        info.OnConfirm = p =>
                        {
                            TryFight(true);
                        };
                        UIManager.ShowAlert("CanSetStateAlertPanel", info);
                    }
                    else
                    {
                        TryFight(true);
                    }
                    return;
                }
                else if (_info.state == 1)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("怪物已死亡"));
                    return;
                }
            }
        }

        /// <summary>
        /// State -1 fights directly. State 0 asks for confirmation under its own no-alert key,
        /// separate from the continue prompt's key. Any other state shows the dead-monster tip.
        /// </summary>
        private void OnFightClick(GameObject go)
        {
            if (_info != null)
            {
                if (_info.state == -1)
                {
                    TryFight(false);
                }
                else if (_info.state == 0)
                {
                    if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)TaixuMirageManager.PrefsEnumeration.FightConfirmNoAlert, 0)))
                    {
                        string message = LangDefined.GetText("挑战将不继承怪物上次挑战后剩余的血量，但是不消耗行动力，是否继续?");
                        var info = new AlertInfo();
                        info.title = LangDefined.GetText("提示");
                        info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)TaixuMirageManager.PrefsEnumeration.FightConfirmNoAlert };
                        info.message = message;
                        info.OnConfirm = p =>
                        {
                            TryFight(false);
                        };
                        UIManager.ShowAlert("CanSetStateAlertPanel", info);
                    }
                    else
                    {
                        TryFight(false);
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("怪物已死亡"));
                }
            }
        }

        /// <summary>
        /// Builds the FightParam and opens FightSettingPanel2. The callback chosen here decides
        /// whether the later request is a continue. The scene comes from the section's bgPreview
        /// when the section exists; otherwise sceneDef is left unset.
        /// </summary>
        private void TryFight(bool isContinue)
        {
            if (_levelDef == null)
            {
                return;
            }
            var fightParam = new FightParam();
            fightParam.fightWayType = 45;
            fightParam.showEnemy = false;
            fightParam.goLabelDes = LangDefined.GetText("挑战");
            if (isContinue)
            {
                fightParam.goCallBack = OnContinueFight;
            }
            else
            {
                fightParam.goCallBack = OnFight;
            }
            fightParam.isSaveMode = false;
            var sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(_levelDef.sectionId);
            if (sectionDef != null)
            {
                fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
            }
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        /// <summary>
        /// In guide mode no request is sent. The state is set to 1 locally, the settings module is
        /// hidden, and the UI and panel refresh inside the alert's callback. Otherwise a fresh
        /// fight is requested with the skip flag and the scene taken from the settings module's
        /// param.
        /// </summary>
        private void OnFight(FightParam obj)
        {
            if (TaixuMirageManager.isGuide)
            {
                if(_info != null)
                {
                    _info.state = 1;
                }
                UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("引导关卡为您跳过战斗过程"), o => {
                    RefreshUI();
                    if (panel != null)
                    {
                        panel.RefreshInfo();
                    }
                });
                UIManager.HideModule("FightSettingPanel2");
            }
            else
            {
                TaixuMirageManager.ReqFight(_info, false, obj.isSkipFight, obj.sceneDef);
            }
        }

        private void OnContinueFight(FightParam obj)
        {
            // Same request with the continue flag set. There is no guide branch here.
            TaixuMirageManager.ReqFight(_info, true, obj.isSkipFight, obj.sceneDef);
        }

        /// <summary>
        /// Raised through TaixuMirageManager.OnFightFinish. It redraws the labels, buttons and HP
        /// from the current _info, but not the drop icons.
        /// </summary>
        private void OnFightFinish()
        {
            RefreshUI();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes exactly what OnEnable added, so repeated enable/disable cycles do not stack
            // handlers.
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_continueButton).onClick -= OnContinueClick;
            TaixuMirageManager.OnFightFinish -= OnFightFinish;
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_continueButton).onClick += OnContinueClick;
            TaixuMirageManager.OnFightFinish += OnFightFinish;
        }

        public override void Start()
        {

        }
    }
}
