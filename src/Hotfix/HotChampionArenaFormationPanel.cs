/*
 * Replaces the behaviour of ChampionArenaFormationPanel, which edits the three champion-arena
 * defense formations. Init sets the title, hides the skip-fight toggle in save mode, and feeds the
 * hero selection sub panel with fightable heroes plus the panel's private choice methods as
 * delegates. While the panel is enabled it is held in the static Source and subscribed to
 * HotArenaChampionFormationItem.OnDragPetReplacing. The handler for that event swaps pets between
 * two cells in championHandler.tempPetInfo and in the cells' _petInfo fields. Hero inserts and
 * removals refresh the affected cells through HotArenaChampionFormationItem.HotfixRefresh, which
 * maps a tempHeroList position to a cell by dividing it by six.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;
using Dalnoro.App.Guild;
using Dalnoro.App.Chat;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Pet;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(ChampionArenaFormationPanel))]
    class HotChampionArenaFormationPanel
    {
        static wxb.Hotfix __Hotfix_Init;
        [ReplaceFunction]
        static void Init(ChampionArenaFormationPanel panel, object obj, bool isResume)
        {
            __Hotfix_Init.Invoke(panel, obj, isResume);

            // _fightParam may be null, and then both the title and the save-mode hide are skipped.
            FightParam _fprarm = panel.GetPrivateField("_fightParam") as FightParam;
            if(_fprarm != null)
            {
                HotfixUIUtil.SetFightSettingTitle(panel.transform.Find("TitleShowExtend"), _fprarm.fightWayType);
            }

            ToggleButton skipFightBtn = panel.GetPrivateField("_skipFightBtn") as ToggleButton;
            if (_fprarm != null && _fprarm.isSaveMode)
            {
                skipFightBtn.gameObject.SetActive(false);
            }


            HeroSelectPassInfo _selectPrama = new HeroSelectPassInfo();
            _selectPrama.heroList = HotfixHeroManager.GetCanFightHeroList();
            _selectPrama.sortComparison = UnitSortUtil.HeroSort_Lv_Rank_Camp_Id_Uid;
            // The panel's private OnHeroChoose and IsHeroChoose are bound by name to this
            // instance, so choices in the sub panel run the panel's own logic.
            _selectPrama.OnHeroChoose = ClassPrivateTool.GetDelegate(typeof(Action<HeroInfo>), "OnHeroChoose", panel.GetType(), panel) as Action<HeroInfo>;
            _selectPrama.IsHeroChoose = ClassPrivateTool.GetDelegate(typeof(Func<HeroInfo, bool>), "IsHeroChoose", panel.GetType(), panel) as Func<HeroInfo, bool>;

            HeroSelectSubPanel heroSelectSubPanel = panel.GetPrivateField("_heroSelectSubPanel") as HeroSelectSubPanel;
            heroSelectSubPanel.Init(_selectPrama);
        }

        /// <summary>
        /// Only reloads the hero list from the UI, and obj is ignored.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnPetClose;
        [ReplaceFunction]
        static void OnPetClose(ChampionArenaFormationPanel source, object obj)
        {
            source.CallPrivateMethod("LoadHeroListFromUI");
        }

        /// <summary>
        /// After the held save behaviour runs, the label is set to championHandler's real-time
        /// power.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnFormatioSave;
        [ReplaceFunction]
        public static void OnFormatioSave(ChampionArenaFormationPanel source)
        {
            __Hotfix_OnFormatioSave.Invoke(source);
            UILabel _fightLabel = source.GetPrivateField("_fightLabel") as UILabel;
            _fightLabel.text = ArenaManager.championHandler.GetRealTimeFightPower().ToString();
        }
        
        
        /// <summary>
        /// Clears Source and removes the drag listener, pairing with OnEnable so the handler is
        /// subscribed once per enable.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnDisable;
        [ReplaceFunction]
        public static void OnDisable(ChampionArenaFormationPanel source)
        {
            Source = null;
            __Hotfix_OnDisable.Invoke(source);
            HotArenaChampionFormationItem.OnDragPetReplacing -= OnDragPetReplaceing;
        }

        static wxb.Hotfix __Hotfix_OnEnable;
        [ReplaceFunction]
        public static void OnEnable(ChampionArenaFormationPanel source)
        {
            Source = source;
            __Hotfix_OnEnable.Invoke(source);
            HotArenaChampionFormationItem.OnDragPetReplacing += OnDragPetReplaceing;
        }

        private static ChampionArenaFormationPanel Source;
        /// <summary>
        /// Swaps pets between two cells only when the dragged slot holds a pet; a drag from an
        /// empty slot does nothing. Item indexes are 0-based and index tempPetInfo and _items
        /// directly. For example, if cell 0 holds pet A and cell 2 is empty, cell 0's icon is
        /// cleared, tempPetInfo[2] becomes A and [0] becomes null, both _petInfo fields follow, and
        /// both cells are recomputed.
        /// </summary>
        private static void OnDragPetReplaceing(ArenaPetIconItem sourceItem, ArenaPetIconItem targetItem)
        {
            var sourcePetInfo = HotChampionHandler.GetPetInfoByPetNewInfo(PetNewManager.GetPetInfoByUid(sourceItem.uid));
            if (sourcePetInfo != null)
            {
                var targetPetInfo = HotChampionHandler.GetPetInfoByPetNewInfo(PetNewManager.GetPetInfoByUid(targetItem.uid));
                if (targetPetInfo != null)
                {
                    sourceItem.InitPet(targetPetInfo);
                    sourceItem.SetUid(targetPetInfo.uid);
                }
                else
                {
                    sourceItem.Clear();
                }
                
                // The temp data and each cell's _petInfo are swapped together, so a later Init or
                // HotfixRefresh sees the same pets the icons show.
                List<ArenaChampionFormationItem> _items = Source.GetPrivateField("_items") as List<ArenaChampionFormationItem>;
                ArenaManager.championHandler.tempPetInfo[targetItem.index] = sourcePetInfo;
                ArenaManager.championHandler.tempPetInfo[sourceItem.index] = targetPetInfo;

                _items[targetItem.index].SetPrivateField("_petInfo", sourcePetInfo);
                _items[sourceItem.index].SetPrivateField("_petInfo", targetPetInfo);

                targetItem.InitPet(sourcePetInfo);
                targetItem.SetUid(sourcePetInfo.uid);

                Transform dependShow1 = sourceItem.transform.Find("PetDependShow");
                if (dependShow1 != null)
                {
                    HotfixUIUtil.AddPetDependExpendOld(dependShow1, targetPetInfo, UIWidget.Pivot.Center);
                }

                Transform dependShow2 = targetItem.transform.Find("PetDependShow");
                if (dependShow2 != null)
                {
                    HotfixUIUtil.AddPetDependExpendOld(dependShow2, sourcePetInfo, UIWidget.Pivot.Center);
                }

                // Updates the total label first, then each of the two affected cells.
                UILabel _fightLabel = Source.GetPrivateField("_fightLabel") as UILabel;
                _fightLabel.text = ArenaManager.championHandler.GetRealTimeFightPower().ToString();
                HotArenaChampionFormationItem.HotfixRefresh(_items[targetItem.index], targetItem.index);
                HotArenaChampionFormationItem.HotfixRefresh(_items[sourceItem.index], sourceItem.index);
            }
        }
        static wxb.Hotfix __Hotfix_InsertHero;
        [ReplaceFunction]
        private static void InsertHero(ChampionArenaFormationPanel source, HeroInfo heroInfo, int cellIndex, bool needRefresh)
        {
            // Read before __Hotfix_InsertHero runs, so the cell the hero leaves can be refreshed
            // as well.
            var oldIndex = ArenaManager.championHandler.tempHeroList.IndexOf(heroInfo);

            __Hotfix_InsertHero.Invoke(source, heroInfo, cellIndex, needRefresh);

            List<ArenaChampionFormationItem> _items = source.GetPrivateField("_items") as List<ArenaChampionFormationItem>;
            // Positions map to cells by integer division by six, so moving a hero from slot 3 to
            // slot 14 refreshes cells 2 and 0. A hero not yet in the list gives IndexOf -1, and -1
            // / 6 is 0 in C#, so cell 0 is refreshed in that case.
            var index = cellIndex / 6;
            if (index < _items.Count && index != -1)
            {
                HotArenaChampionFormationItem.HotfixRefresh(_items[index], index);
            }

            index = oldIndex / 6;
            if (index < _items.Count && index != -1)
            {
                HotArenaChampionFormationItem.HotfixRefresh(_items[index], index);
            }

        }

        static wxb.Hotfix __Hotfix_ClearHero;
        [ReplaceFunction]
        private static void ClearHero(ChampionArenaFormationPanel source, HeroInfo heroInfo)
        {
            // Read before removal, because afterwards the hero's old cell can no longer be found.
            var oldIndex = ArenaManager.championHandler.tempHeroList.IndexOf(heroInfo);

            __Hotfix_ClearHero.Invoke(source, heroInfo);
            UILabel _fightLabel = source.GetPrivateField("_fightLabel") as UILabel;
            _fightLabel.text = ArenaManager.championHandler.GetRealTimeFightPower().ToString();
            var index = oldIndex / 6;
            List<ArenaChampionFormationItem> _items = source.GetPrivateField("_items") as List<ArenaChampionFormationItem>;
            if (index < _items.Count && index != -1)
            {
                HotArenaChampionFormationItem.HotfixRefresh(_items[index], index);
            }
        }


        /// <summary>
        /// Builds the cells without the held behaviour. It loads the FIRST, SECOND and THIRD
        /// defense formations, strips heroes that have fetters, and then inits _items 0 to 2 with
        /// 1-based indices, so _items needs at least three entries.
        /// </summary>
        static wxb.Hotfix __Hotfix_RefreshFormation;
        [ReplaceFunction]
        static void RefreshFormation(ChampionArenaFormationPanel source)
        {
            FightSettingInfo info1 = FightManager.formationHandler.GetFormation(FightWayTypeEnum.FORMATION_CHAMPION_ARENA_DEFENSE_FIRST);
            FightSettingInfo info2 = FightManager.formationHandler.GetFormation(FightWayTypeEnum.FORMATION_CHAMPION_ARENA_DEFENSE_SECOND);
            FightSettingInfo info3 = FightManager.formationHandler.GetFormation(FightWayTypeEnum.FORMATION_CHAMPION_ARENA_DEFENSE_THIRD);
            List<ArenaChampionFormationItem> _items = source.GetPrivateField("_items") as List<ArenaChampionFormationItem>;

            RemoveFetterHero(info1);
            RemoveFetterHero(info2);
            RemoveFetterHero(info3);

            _items[0].Init(info1, 1);
            _items[1].Init(info2, 2);
            _items[2].Init(info3, 3);

        }

        /// <summary>
        /// Empties each position whose hero has fetters by zeroing uid and unitId on the passed
        /// setting. A null setting or list, slots with uid 0 and unknown heroes are skipped.
        /// </summary>
        private static void RemoveFetterHero(FightSettingInfo info1)
        {
            if (info1 != null && info1.list != null)
            {
                var positions = info1.list;
                foreach (var pos in positions)
                {
                    if (pos.uid != 0)
                    {
                        HeroInfo hero = HeroManager.GetInfoByUid(pos.uid);
                        if (hero != null && HotHeroInfo.GetHeroFetters(hero) > 0)
                        {
                            pos.uid = 0;
                            pos.unitId = 0;
                        }
                    }
                }

            }
        }
    }
}
