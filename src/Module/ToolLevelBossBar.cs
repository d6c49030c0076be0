/*
 * Shows the next unclaimed adventure boss award. The bar shows the boss icon, the first reward
 * item, and either a red point when the award's level has been passed or the number of levels
 * still to clear. Refresh does all the drawing and hides the whole bar when no unclaimed award
 * exists. Init, level-choice, winning-battle and award-claimed events all call Refresh. After a
 * win it refreshes at once and again through a 0.5 second timeout, which is removed on disable,
 * destroy or a new level choice. The Get button opens the duplicate award panel.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Qingame.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    class ToolLevelBossBar : IGameHotFixItemInterface
    {
        /// <summary>
        /// Created lazily by the first Refresh rather than in Awake.
        /// </summary>
        private IconLoad bossIcon;
        private UILabel levelLabel;

        private CommonIcon equipIcon;

        private GameObject GetBtn;

        private GameObject redPoint;

        public override void Awake()
        {
            redPoint = transform.Find("BOSS/redPoint").gameObject;
            levelLabel = transform.Find("GuanKa/NumberLabel").GetComponent<UILabel>();
            equipIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("ZhuangBei/Icon"));

            GetBtn = transform.Find("GuanKa/GetButton").gameObject;
        }

        public void Init(bool isShowFight)
        {
            // Hiding the bar when isShowFight is false skips Refresh entirely; Refresh can also
            // hide the bar on its own when nothing is left to claim.
            gameObject.SetActive(isShowFight);
            if (isShowFight)
            {
                Refresh();
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        public override void OnDisable()
        {
            DuplicateManager.adventureHandler.OnChooseLevelToAutoFight -= AdventureHandler_OnChooseLevelToAutoFight;
            DuplicateManager.adventureHandler.OnAdventureFinish -= AdventureHandler_OnAdventureFinsh;
            HotAdventureHandler.OnGetAdeventureBossAward -= OnGetBossAward;
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            UIEventListener.Get(GetBtn).onClick -= OnGetClick;
            if (equipIcon != null)
            {
                TipsManager.UnRegister(equipIcon.gameObject);
            }
        }

        public override void OnEnable()
        {
            DuplicateManager.adventureHandler.OnChooseLevelToAutoFight += AdventureHandler_OnChooseLevelToAutoFight;
            DuplicateManager.adventureHandler.OnAdventureFinish += AdventureHandler_OnAdventureFinsh;
            HotAdventureHandler.OnGetAdeventureBossAward += OnGetBossAward;
            UIEventListener.Get(GetBtn).onClick += OnGetClick;
        }

        void OnGetClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.DuplicateAwardPanel);
        }

        private void AdventureHandler_OnChooseLevelToAutoFight()
        {
            // Drops any pending delayed refresh before redrawing for the newly chosen level.
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Refresh();
        }
        private void AdventureHandler_OnAdventureFinsh(BattleResultInfo battleResultInfo)
        {
            // Only wins count; a null result or a loss changes nothing.
            if (battleResultInfo != null && battleResultInfo.isWin)
            {
                // Removing the pending timeout before adding it restarts the 0.5 second delay for
                // repeated wins instead of queuing another call.
                Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                Tick.AddTimeoutInvoke(TimeoutInvoke, 0.5f);
                Refresh();
            }
        }

        private void TimeoutInvoke()
        {
            // The delayed call can arrive after the bar was hidden, so it redraws only while the
            // object itself is active.
            if (this.gameObject.activeSelf)
                Refresh();
        }

        private void OnGetBossAward(DuplicateBossExAwardSubInfo info)
        {
            Refresh();
        }

        void Refresh()
        {
            if (bossIcon == null)
            {
                bossIcon = transform.Find("BOSS/HeroIcon").AddComponent<IconLoad>();
            }
            // A null result means no award is left to claim, and the else branch hides the bar.
            var info = HotAdventureHandler.bossExAward.GetFirstNotGet();
            if (info != null)
            {
                gameObject.SetActive(true);
                var passLev = HotAdventureHandler.GetPassCurDef();
                bossIcon.Init("Icon/Unit", info.def.bossId);

                // Only the first entry of the award's exList is displayed; the remaining arguments
                // are passed straight to UIUtil.UpdateIcon.
                uint itemId = info.def.exList.list[0].id;
                byte type = info.def.exList.list[0].type;
                UIUtil.UpdateIcon(equipIcon, itemId, type, isShowNumber: true, minCount: 45, gameObject: equipIcon.gameObject);

                if (passLev != null)
                {


                    // The award's level counts as passed when its section is earlier, or in the
                    // same section with an id not above the passed id. For example, a passed level
                    // of section 3 id 5 makes an award at section 3 id 5 claimable, but not one at
                    // section 3 id 6.
                    if (info.def.sectionId < passLev.sectionId || (info.def.sectionId == passLev.sectionId && info.def.id <= passLev.id))
                    {
                        redPoint.SetActive(true);
                        GetBtn.SetActive(true);
                        levelLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        // The award's level is not yet reached, so there is no red point and the
                        // label shows how many levels remain up to the award's level.
                        redPoint.SetActive(false);
                        GetBtn.SetActive(true);
                        levelLabel.gameObject.SetActive(true);
                        ShowLeft(passLev.sectionId, passLev.id, info.def);
                    }
                }
                else
                {
                    // With no passed level yet, counting starts at the first main section from
                    // level id 0, so every level up to and including the award's level is counted.
                    redPoint.SetActive(false);
                    GetBtn.SetActive(true);
                    levelLabel.gameObject.SetActive(true);
                    ShowLeft(DuplicateSubDefined.duplicate_main_minSection, 0, info.def);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Counts levels strictly after (section, levelId) up to and including def, across every
        /// difficulty list of each section. The result goes into levelLabel, or 0 when the start
        /// section has no definition.
        /// </summary>
        private void ShowLeft(uint section, uint levelId, LevelDefinition def)
        {
            SectionDefinition sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(section);
            int count = 0;
            if (sectionDef != null)
            {
                // When the award lies in a later section, this counts the rest of the start
                // section, then every whole section in between, then falls through to the target
                // section from id 0. For example, start section 2 id 5 with ids 1 to 8, a section
                // 3 with 10 levels and a target of section 4 id 3 give 3 + 10 + 3 = 16.
                if (sectionDef.id < def.sectionId)
                {
                    foreach (var diff in sectionDef.difficultyMap)
                    {
                        for (int i = 0; i < diff.Value.Count; i++)
                        {
                            LevelDefinition lev = diff.Value[i];
                            if (lev != null)
                            {
                                if (lev.id > levelId)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                    for (uint i = section + 1; i < def.sectionId; i++)
                    {
                        sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(i);
                        foreach (var diff in sectionDef.difficultyMap)
                        {
                            // Intermediate sections add their list lengths directly, so null
                            // entries are counted here, unlike in the other two loops.
                            count += diff.Value.Count;
                        }
                    }
                    sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(def.sectionId);
                    levelId = 0;
                }
                foreach (var diff in sectionDef.difficultyMap)
                {
                    for (int i = 0; i < diff.Value.Count; i++)
                    {
                        LevelDefinition lev = diff.Value[i];
                        if (lev != null)
                        {
                            // In the target section only ids above levelId and up to def.id count.
                            // When the start and target sections are the same, levelId is still
                            // the passed id.
                            if (lev.id > levelId && lev.id <= def.id)
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            levelLabel.text = count.ToString();
        }
        public override void Start()
        {
        }
    }
}
