// Stand-in for the client's AdventureHandler: the adventure levels passed, the level being fought and the auto-play.
// Left empty: AdventureSweptServer (src's patch replaces it whole).
// Entering a level asks the server for its fight: the command (adventure.fight) and its keys are the stand-in's own.
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    /// <summary>
    /// Keeps the adventure levels in levelList order, which ones are passed by (section,
    /// difficulty, level), and the level being fought. EnterAdventure sends the fight request, and
    /// its reply marks a won level passed before OnAdventureFinish and the result panel, so both
    /// already see it passed. The pass, fight, next-level and last-fightable queries read levelList
    /// and levelStatus, where a missing key means 0, not passed. The sweep, auto-play and award
    /// calls send nothing: they raise events and change local state, the sweep request body is
    /// empty, and GetDropInfoRatio returns 1.
    /// </summary>
    public class AdventureHandler
    {
        public Action<BattleResultInfo> OnAdventureFinish;
        public Action<DuplicateAutoPlayInfo> OnAdventureSwpet;
        public Action<DuplicateAutoPlayInfo> OnTakeAutoPlayAward;
        public Action OnRequestAutoPlayInfo;
        public Action OnChooseLevelToAutoFight;

        public DuplicateAutoPlayInfo duplicateAutoPlayInfo = new DuplicateAutoPlayInfo();
        // Passed levels and their status, by (section, difficulty, level).
        public Dictionary<(uint, uint, uint), byte> levelStatus = new Dictionary<(uint, uint, uint), byte>();
        public List<LevelDefinition> levelList = new List<LevelDefinition>();
        public int fastFightFreeTime;
        public int usedFastFightTime;
        public bool isPrepareToEnter;
        private LevelDefinition _currentFight;
        // Set until the first auto-play info since the start has been taken.
        private bool _isFirst = true;

        public LevelDefinition GetCurrentFightingDefinition()
        {
            return _currentFight;
        }

        public void SetCurrentFightDefinition(LevelDefinition def)
        {
            _currentFight = def;
        }

        // The server pushes the fight's log and answers with IsWin; the answer takes the client to the fight (played to
        // its end, nothing drawn), then to its result: a won level is passed, the listeners hear it, the result screen
        // shows it.
        public void EnterAdventure(LevelDefinition def, bool isSkip)
        {
            _currentFight = def;
            SpTable table = new SpTable("SectionId", def.sectionId, "Difficulty", def.difficulty, "LevelId", def.id,
                "IsSkip", isSkip);
            SocketConnection.SendAsync("adventure.fight", table, result =>
            {
                BattleResultInfo info = new BattleResultInfo { sceneType = FightWayType.AdventureFight,
                    sectionId = def.sectionId, difficulty = def.difficulty, levelId = def.id,
                    isWin = result.Data["IsWin"]?.AsBoolean() ?? false };
                FightManager.LookFight(new SceneFightInfo { fightWayType = FightWayType.AdventureFight });
                if (info.isWin)
                {
                    levelStatus[(def.sectionId, def.difficulty, def.id)] = 1;
                }
                OnAdventureFinish?.Invoke(info);
                UIManager.ShowModule("AdventureResultPanel", info);
            });
        }

        public void RequestPrepareToEnter()
        {
            isPrepareToEnter = true;
        }

        public byte GetLevelStatus(uint sectionId, byte difficulty, uint levelId)
        {
            return levelStatus.TryGetValue((sectionId, difficulty, levelId), out byte status) ? status : (byte)0;
        }

        public bool GetLevelIsPass(uint sectionId, uint difficulty, uint levelId)
        {
            return GetLevelStatus(sectionId, (byte)difficulty, levelId) != 0;
        }

        public bool CheckIsCanFight(uint sectionId, uint difficulty, uint levelId, bool isShowTip = true)
        {
            return DuplicateVerify.VerifyCanFight(sectionId, (byte)difficulty, levelId, isShowTip);
        }

        public bool IsCanSwept(uint sectionId, byte difficulty, uint levelId)
        {
            return GetLevelIsPass(sectionId, difficulty, levelId);
        }

        public List<LevelDefinition> GetAdventureLevelList()
        {
            return levelList.FindAll(p => GetLevelIsPass(p.sectionId, p.difficulty, p.id));
        }

        public LevelDefinition GetNextLevel(LevelDefinition def)
        {
            int index = levelList.IndexOf(def);
            return index >= 0 && index + 1 < levelList.Count ? levelList[index + 1] : null;
        }

        public LevelDefinition GetLastCanFightLevelDefinition(uint difficulty)
        {
            LevelDefinition last = null;
            foreach (LevelDefinition def in levelList)
            {
                if (def.difficulty == difficulty)
                {
                    last = def;
                    if (!GetLevelIsPass(def.sectionId, def.difficulty, def.id))
                    {
                        break;
                    }
                }
            }
            return last;
        }

        public void ChooseLevelToAutoFight(uint fortId, uint levelId, byte difficulty)
        {
            duplicateAutoPlayInfo.ChooseLevelToAutoFight(fortId, levelId, difficulty);
            DispatchChooseLevelToAutoFight();
        }

        private void DispatchChooseLevelToAutoFight()
        {
            OnChooseLevelToAutoFight?.Invoke();
        }

        public void GetDuplicateAutoPlayInfo()
        {
            OnRequestAutoPlayInfo?.Invoke();
            _isFirst = false;
        }

        public void TakeAutoPlayAward(bool isDouble)
        {
            DispatchTakeAutoPlayAward(duplicateAutoPlayInfo);
            duplicateAutoPlayInfo.ClearDropAward();
        }

        private void DispatchTakeAutoPlayAward(DuplicateAutoPlayInfo info)
        {
            OnTakeAutoPlayAward?.Invoke(info);
        }

        private void DispatchAdventureSwpet(DuplicateAutoPlayInfo info)
        {
            OnAdventureSwpet?.Invoke(info);
        }

        private void AdventureSweptServer(uint fortId, byte difficulty, uint levelId, int count, bool isFree = false)
        {
        }

        public void SweptAwayLevel(uint fortId, byte difficulty, uint levelId, int count, bool isFree = false)
        {
            if (IsCanSwept(fortId, difficulty, levelId))
            {
                AdventureSweptServer(fortId, difficulty, levelId, count, isFree);
            }
        }

        public int GetFastFightFreeTime()
        {
            return fastFightFreeTime;
        }

        public int GetLeftFastFightFreeTime()
        {
            return Math.Max(0, fastFightFreeTime - usedFastFightTime);
        }

        public float GetDropInfoRatio(AwardInfoDefinition dropInfo)
        {
            return 1f;
        }
    }
}
