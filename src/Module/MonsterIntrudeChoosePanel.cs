/*
 * Builds the choice screen for the current monster intrusion event. Groups 1, 2 and 3 fill the
 * difficulty, attack and defence rows. Extra rows come from the chaos boss definition that matches
 * the chosen difficulty and the event's worldBossGroup. Extra rows are created from a prefab when
 * first needed and reused afterwards. The total score label is recomputed on Init and whenever the
 * selection-change event fires while the panel is enabled. Confirm opens the fight settings panel,
 * whose callback asks to enter the fight.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    class MonsterIntrudeChoosePanel : IGameHotFixPanelInterface
    {
        public List<MonsterIntrudeChooseGroup> exGroups = new List<MonsterIntrudeChooseGroup>();
        public MonsterIntrudeChooseGroup diffcultGroup;
        public MonsterIntrudeChooseGroup attackGroup;
        public MonsterIntrudeChooseGroup defendGroup;
        public UITable exParent;
        public GameObject groupPerfab;
    
        #region MyRegion
        PrefabMount _perfabMount;
        
                GameObject _exAttrGroup;
        
                UIScrollView _ScrollViewSv;
        
                UITable _ScrollViewGrid;
        
                UILabel _scoreLabel;
        
                GameObject _confirmBtn;
        
        #endregion
        
        // 避免和Editor工具冲突
        void GenAwake()
        {
            // GenAwake must run first; Awake reads _perfabMount right after it.
            _perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
        
                    _exAttrGroup = _perfabMount.GetGameObject("exAttrGroup");
                    _ScrollViewSv = transform.Find("_Scroll View").GetComponent<UIScrollView>();
                    _ScrollViewGrid = transform.Find("_Scroll View/_table").GetComponent<UITable>();
                    _scoreLabel = transform.Find("_scoreLabel").GetComponent<UILabel>();
                    _confirmBtn = transform.Find("_confirmBtn").gameObject;
                    
        }
        #region override
        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();
            // exParent is the table that extra group rows are added under and repositioned in.
            exParent = transform.Find("_Scroll View/_table/_exGroup/Grid").GetComponent<UITable>();
            groupPerfab = _perfabMount.GetGameObject("exAttrGroup");
            diffcultGroup = transform.Find("_Scroll View/_table/_diffcultGroup").GetOrAddHotfixItemComponent<MonsterIntrudeChooseGroup>();
            attackGroup = transform.Find("_Scroll View/_table/_attrGroup/_attackGroup").GetOrAddHotfixItemComponent<MonsterIntrudeChooseGroup>();
            defendGroup = transform.Find("_Scroll View/_table/_attrGroup/_defenceGroup").GetOrAddHotfixItemComponent<MonsterIntrudeChooseGroup>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // With no event definition for the current server local time, Init returns at once.
            // The groups are not initialised, the scroll view is not reset and the score label is
            // not refreshed.
            if (MonsterIntrudeManager.GetCurrentDef(App.TimeDate.TimeManager.GetServerLocalDateTime()) == null)
            {
                return;
            }
            // These numbers are the group ids passed to MonsterIntrudeDefined.GetGroup; id 1 is
            // also the group read below for the difficulty choice.
            diffcultGroup.Init(1);
            attackGroup.Init(2);
            defendGroup.Init(3);
            var diffctultEntry = MonsterIntrudeChooseGroup.GetCurrentSelectDef(1);
            var monsterIntrudeDef = MonsterIntrudeManager.GetCurrentDef(App.TimeDate.TimeManager.GetServerLocalDateTime());
            if (diffctultEntry != null && monsterIntrudeDef != null)
            {
                // The boss definition depends on both the chosen difficulty entry's id and the
                // event's worldBossGroup, so changing the difficulty can change the set of extra
                // groups.
                var def = MonsterIntrudeDefined.GetInstance().GetChaosBossDefine(diffctultEntry.id, monsterIntrudeDef.worldBossGroup);
                // The first three slots of entryGroup are not shown here. For example, a length of
                // 5 fills exGroups[0] and exGroups[1] from entryGroup[3] and entryGroup[4].
                for (int i = 0; i < def.entryGroup.Length - 3; i++)
                {
                    var group = GetAttrGroup(i);
                    // A group id that is missing from entryGroupDic has its row hidden instead of
                    // initialised.
                    if (MonsterIntrudeDefined.GetInstance().entryGroupDic.ContainsKey(def.entryGroup[i + 3]))
                        group.Init(def.entryGroup[i + 3]);
                    else
                        group.gameObject.SetActive(false);
                }
                // Reused rows beyond the ones needed by this definition are hidden.
                for (int i = def.entryGroup.Length - 3; i < exGroups.Count; i++)
                {
                    exGroups[i].gameObject.SetActive(false);
                }
            }
            // The scroll view is reset and the table repositioned after rows have been shown or
            // hidden.
            _ScrollViewSv.ResetPosition();
            RefreshScore();
            exParent.Reposition();
        }

        /// <summary>
        /// Callers ask for indexes in order from 0, so the list grows by one prefab instance at a
        /// time under exParent.
        /// </summary>
        public MonsterIntrudeChooseGroup GetAttrGroup(int i)
        {
            if(exGroups.Count > i)
            {
                return exGroups[i];
            }
            else
            {
                var item = NGUITools.AddChild(exParent.transform, groupPerfab).transform.GetOrAddHotfixItemComponent<MonsterIntrudeChooseGroup>();
                exGroups.Add(item);
                return item;
            }
        }
        public void RefreshScore()
        {
            float score = 0;
            var difficultyDef = MonsterIntrudeChooseGroup.GetCurrentSelectDef(1);
            var monsterIntrudeDef = MonsterIntrudeManager.GetCurrentDef(App.TimeDate.TimeManager.GetServerLocalDateTime());
            // Like Init, nothing is summed without a difficulty choice and an event definition.
            if (difficultyDef != null && monsterIntrudeDef != null)
            {
                var def = MonsterIntrudeDefined.GetInstance().GetChaosBossDefine(difficultyDef.id, monsterIntrudeDef.worldBossGroup);
                // Unlike Init, this sums over every slot of entryGroup, including the first three.
                // For example, selected additions of 0.2 and -0.05 give 0.15, shown as "15%". No
                // plus sign is added here.
                foreach(var entryGroup in def.entryGroup)
                {
                    var e = MonsterIntrudeChooseGroup.GetCurrentSelectDef(entryGroup);
                    
                    if (e != null)
                    {
                        score += e.scoreAddition;
                    }
                    
                }
            }
            _scoreLabel.text = string.Format("{0}%", (score * 100).ToString("0."));
        }
        
        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps score updates limited to while
            // the panel is enabled.
            HotfixPlayerPrefsUtil.OnMonsterIntrudeSelectEntryChange += OnChooseChange;
            UIEventListener.Get(_confirmBtn).onClick += OnClickConfirm;
        }

        public override void OnDisable()
        {
            HotfixPlayerPrefsUtil.OnMonsterIntrudeSelectEntryChange -= OnChooseChange;
            UIEventListener.Get(_confirmBtn).onClick -= OnClickConfirm;
        }
        #endregion

        void OnChooseChange()
        {
            RefreshScore();
        }
        #region 按钮响应
        void OnClickConfirm(GameObject go)
        {
            FightParam fightParam = new FightParam();
            fightParam.fightWayType = 80;
            fightParam.showEnemy = false;
            fightParam.goLabelDes = LangDefined.GetText("战斗");
            // The settings panel calls EnterFight back with the FightParam built here.
            fightParam.goCallBack = EnterFight;
            fightParam.isSaveMode = false;
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        void EnterFight(FightParam obj)
        {
            // The fight request is sent only when CanReqFightWorldBoss allows it; the skip choice
            // from the settings panel is passed along.
            if (MonsterIntrudeManager.CanReqFightWorldBoss(true))
            {
                MonsterIntrudeManager.ReqEnterFightWorldBoss(obj.isSkipFight);
            }
        }

        #endregion
    }
}
