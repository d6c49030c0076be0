/*
 * Shows one fight from a team arena record in detail: both players' names, heads, fight power, win
 * or loss and formations, plus buttons for damage statistics and replay. Init picks the record's
 * video id at the given index. If HotfixVcrManager already has that fight log, Init draws it at
 * once; otherwise the download-complete event, subscribed while enabled, draws it when the log for
 * that id arrives. The loaded log is kept in a field, and both buttons do nothing until it is set.
 */
using System.Collections.Generic;
using Hotfix.src.ScriptAssets.Defined;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class NewTeamArenaRecordDetailItem : IGameHotFixItemInterface
    {
        private NewTeamArenaRecordInfo recordInfo;
        private int index;

        private FightLogInfoTemp log;

        private GameObject detailBtn;
        private GameObject replayBtn;

        private NewTeamArenaRecordDetailPlayerItem self;
        private NewTeamArenaRecordDetailPlayerItem enemy;

        public override void Awake()
        {
            detailBtn = transform.Find("DetailBtn").gameObject;
            replayBtn = transform.Find("RePlayBtn").gameObject;

            self = new NewTeamArenaRecordDetailPlayerItem(transform.Find("Left"));
            enemy = new NewTeamArenaRecordDetailPlayerItem(transform.Find("Right"));
        }

        public void Init(NewTeamArenaRecordInfo info, int i)
        {
            recordInfo = info;
            index = i;

            if (HotfixVcrManager.TryToGetFightLogInfo((uint)recordInfo.VideoId[index], out log))
            {
                Refresh(log);
            }
        }

        public override void OnEnable()
        {
            HotfixVcrManager.OnRecordDownLoadComplete += OnRecordDownLoadComplete;
            HotfixVcrManager.OnLoadRecordErro += OnLoadRecordErro;

            UIEventListener.Get(detailBtn).onClick += OnClickDetailBtn;
            UIEventListener.Get(replayBtn).onClick += OnClickVCRBtn;
        }

        public override void OnDisable()
        {
            HotfixVcrManager.OnRecordDownLoadComplete -= OnRecordDownLoadComplete;
            HotfixVcrManager.OnLoadRecordErro -= OnLoadRecordErro;

            UIEventListener.Get(detailBtn).onClick -= OnClickDetailBtn;
            UIEventListener.Get(replayBtn).onClick -= OnClickVCRBtn;
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        private void OnRecordDownLoadComplete(uint id)
        {
            // Downloads for any video raise this event, so only the id this item shows leads to a
            // redraw.
            if (id == recordInfo.VideoId[index])
                if (HotfixVcrManager.TryToGetFightLogInfo(id, out log, false))
                {
                    Refresh(log);
                }
        }

        private void OnLoadRecordErro(uint id)
        {
            if (id == recordInfo.VideoId[index])
            {
            }
        }

        private void Refresh(FightLogInfoTemp log)
        {
            // A nonzero userid on the record decides which side of the log goes on the left. When
            // true, the left side is the isMember side and the win flag is taken as is; when
            // false, the non-member side goes left and the win flag is inverted.
            var self = recordInfo.userid != 0;

            var selfWin = self ? log.fightLogInfos.isWin : !log.fightLogInfos.isWin;

            var selfMemberId = GetMemberId(log.fightLogInfos, self);
            var enemyMemberId = GetMemberId(log.fightLogInfos, !self);

            var selfFightPower = HotfixVcrManager.GetFightPower(log.fightLogInfos, selfMemberId);
            var enemyFightPower = 0;
            // Robot opponents take their fight power from the robot definition and keep 0 when no
            // definition matches; other opponents get it from the log.
            if (ProjectSetting.IsRobot(enemyMemberId))
            {
                var rd = NewTeamArenaDefined.GetInstance().GetRobotDefById(enemyMemberId);
                if (rd != null)
                {
                    enemyFightPower = rd.FightPower;
                }
            }
            else
            {
                enemyFightPower = HotfixVcrManager.GetFightPower(log.fightLogInfos, enemyMemberId);
            }

            // The left player is looked up through FriendTeamManager, the right one among the
            // record's own fight team members, which yields null when the id is not there.
            var selfMember = FriendTeamManager.GetMember(selfMemberId);
            var enemyMember = GetMember(enemyMemberId);

            this.self.SetInfo(selfMember, selfFightPower, selfWin);
            this.enemy.SetInfo(enemyMember, enemyFightPower, !selfWin);

            var selfHeroInfos = new List<HeroInfo>();
            var enemyHeroInfos = new List<HeroInfo>();
            PetNewInfo selfPetInfo = null;
            PetNewInfo enemyPetInfo = null;
            for (var i = 0; i < log.fightLogInfos.fightUnitList.Count; i++)
            {
                var fu = log.fightLogInfos.fightUnitList[i];
                // The cell index is copied from the unit first on every pass, so redrawing the
                // same log does not subtract 50 twice; non-member units are then shifted, e.g.
                // cell 53 becomes 3.
                fu.heroInfo.cellIndex = fu.cellIndex;
                if (fu.isMember)
                {
                    selfHeroInfos.Add(fu.heroInfo);
                }
                else if (!fu.isMember)
                {
                    fu.heroInfo.cellIndex -= 50;
                    enemyHeroInfos.Add(fu.heroInfo);
                }
            }

            for (var i = 0; i < log.fightLogInfos.fightPetList.Count; i++)
            {
                var fp = log.fightLogInfos.fightPetList[i];
                // If one side has several pets, the last one in the list is the one shown.
                if (fp.isMember)
                {
                    selfPetInfo = CopyPet(fp.petInfo);
                }
                else if (!fp.isMember)
                {
                    enemyPetInfo = CopyPet(fp.petInfo);
                }
            }

            // Each side's hero and pet lists follow the same left-right choice made from the
            // record's userid.
            this.self.SetFormation(self ? selfHeroInfos : enemyHeroInfos, self ? selfPetInfo : enemyPetInfo);
            this.enemy.SetFormation(self ? enemyHeroInfos : selfHeroInfos, self ? enemyPetInfo : selfPetInfo);
        }

        /// <summary>
        /// Returns the userId of the first unit whose isMember flag equals member, or 0 when none
        /// match.
        /// </summary>
        private uint GetMemberId(FightLogInfo info, bool member)
        {
            for (var i = 0; i < info.fightUnitList.Count; i++)
            {
                if (info.fightUnitList[i].isMember && member || !info.fightUnitList[i].isMember && !member)
                {
                    return info.fightUnitList[i].heroInfo.userId;
                }
            }

            return 0;
        }

        private FriendTeamMemberInfo GetMember(uint id)
        {
            for (var i = 0; i < recordInfo.fightTeamInfo.members.Count; i++)
            {
                var info = recordInfo.fightTeamInfo.members[i];
                if (info.userId == id)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Loads this fight into the shared statistics handler, replacing whatever it held, and
        /// clears the statistics flags before the damage statistics panel opens.
        /// </summary>
        private void OnClickDetailBtn(GameObject go)
        {
            if (log != null)
            {
                Dalnoro.App.Fight.FightManager.statisticsHandler.Clear();
                Dalnoro.App.Fight.FightManager.statisticsHandler.fightLogInfo = log.fightLogInfos;
                ResetHpChangeStatus(log.fightLogInfos);
                UIManager.ShowModule(HotfixUIModuleName.DamageStatisticsPanel2);
            }
        }

        private void ResetHpChangeStatus(FightLogInfo infos)
        {
            if (infos != null)
            {
                for (int i = 0; i < infos.fightRoundList.Count; i++)
                {
                    SetStatistics(infos.fightRoundList[i]);
                }
            }
        }

        /// <summary>
        /// Walks a fight info node and its subList children depth first, setting isStatistics false
        /// on each FightHpChangeInfo; null nodes and null child lists are skipped.
        /// </summary>
        private void SetStatistics(BaseFightInfo info)
        {
            if (info != null)
            {
                if (info is FightHpChangeInfo)
                {
                    (info as FightHpChangeInfo).isStatistics = false;
                }

                if (info.subList != null)
                {
                    for (int i = 0; i < info.subList.Count; i++)
                    {
                        SetStatistics(info.subList[i]);
                    }
                }
            }
        }

        private void OnClickVCRBtn(GameObject go)
        {
            if (log != null)
            {
                HotfixVcrManager.PlayVcr((uint)recordInfo.VideoId[index], 201, log);
            }
        }



        /// <summary>
        /// Builds the pet data the formation pet item takes: id and level come from the log, and
        /// advance is the maximum allowed for that pet at that level; a null pet gives null.
        /// </summary>
        private PetNewInfo CopyPet(PetInfo pet)
        {
            PetNewInfo petInfo = null;
            if (pet != null)
            {
                petInfo = new PetNewInfo();
                petInfo.petId = pet.petId;
                petInfo.advance = Hotfix.HotfixPetUpgradeDefined.GetMaxAdvancedByLevel(pet.petId, pet.level);
                petInfo.level = pet.level;
            }

            return petInfo;
        }
    }
}
