/*
 * Shows one fight of a throne match as a row with a left and a right player group, filled from a
 * replay record found by id. Init resets both groups. If the record is already available, Init
 * then sets the hero icons and the win or lose marks and finds one user id per side; a later
 * download-complete event repeats the same fill. Each side's profile comes from a robot definition
 * or from cached user info, and CheckHasInfo requests missing users one at a time. The replay and
 * damage buttons use the stored record once it has loaded.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ThroneFightDetailItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// The left group shows the side whose units are flagged isMember in the fight log, and the
        /// right group shows the other side; see FindRoleId.
        /// </summary>
        public ThroneFightDetailPlayerGroup _leftGroup;

        public ThroneFightDetailPlayerGroup _rightGroup;

        private GameObject _damageDetialBtn;

        private GameObject _playVcrBtn;

        /// <summary>
        /// Replay id passed to Init; OnDownLoadVcrSuccess looks up this id, not the id carried by
        /// the event.
        /// </summary>
        private uint _recordId;

        /// <summary>
        /// User ids picked by FindRoleId, or 0 when no unit of that side has hero info with a
        /// nonzero user id; a 0 id also keeps CheckHasInfo from requesting that side.
        /// </summary>
        private uint _roleIdLeft;

        private uint _roleIdRight;

        /// <summary>
        /// Fight log of the loaded record, null until it loads; the damage button does nothing
        /// while it is null.
        /// </summary>
        private FightLogInfo log;

        private FightLogInfoTemp _vcrTemp;

        /// <summary>
        /// Throne type taken from the log data, used as the key for robot definitions of this
        /// throne.
        /// </summary>
        private uint _thronePos;

        /// <summary>
        /// Both groups must exist before Init runs, because Init calls their Init and sets their
        /// HasInfo flags.
        /// </summary>
        public override void Awake()
        {
            HotfixItem item = this.transform.Find("Left").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(ThroneFightDetailPlayerGroup).Name);
            _leftGroup = item.panel as ThroneFightDetailPlayerGroup;
            item = this.transform.Find("Right").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(ThroneFightDetailPlayerGroup).Name);
            _rightGroup = item.panel as ThroneFightDetailPlayerGroup;
            _damageDetialBtn = this.transform.Find("DetailBtn").gameObject;
            _playVcrBtn = this.transform.Find("VcrBtn").gameObject;
        }

        /// <summary>
        /// Clears any state left from a previous record, because the detail panel calls Init on the
        /// same items for each log it shows. If the record is not available yet, the row stays
        /// empty until OnDownLoadVcrSuccess fills it.
        /// </summary>
        public void Init(uint vcr, ThroneFightLogData challengerData)
        {
            _thronePos = challengerData.ThroneType;
            _recordId = vcr;
            _vcrTemp = null;
            log = null;
            _roleIdLeft = 0;
            _roleIdRight = 0;
            _leftGroup.Init();
            _rightGroup.Init();
            _leftGroup.HasInfo = false;
            _rightGroup.HasInfo = false;
            FightLogInfoTemp fightLogInfoTemp;
            if (HotfixVcrManager.TryToGetFightLogInfo(vcr, out fightLogInfoTemp, true))
            {
                _vcrTemp = fightLogInfoTemp;
                TopArenaUtil.SetHeroList3(fightLogInfoTemp.fightLogInfos.fightUnitList, _leftGroup._heroIconList, _rightGroup._heroIconList);
                log = fightLogInfoTemp.fightLogInfos;
                uint leftRoleId = 0;
                uint rightRoleId = 0;
                // isWin is read as the left side's result, so the right side always gets the
                // opposite mark.
                _leftGroup.SetWin(fightLogInfoTemp.fightLogInfos.isWin);
                _rightGroup.SetWin(!fightLogInfoTemp.fightLogInfos.isWin);
                // FindRoleId also stores the ids in _roleIdLeft and _roleIdRight, which the checks
                // below read; the local copies are not used after this call.
                FindRoleId(fightLogInfoTemp, ref leftRoleId, ref rightRoleId);

                // Robot ids are resolved from the throne's robot table without a request. A real
                // player only counts as having info when UserManager already holds that user.
                if (ProjectSetting.IsRobot(_roleIdLeft))
                {
                    _leftGroup.HasInfo = true;
                    _leftGroup.SetRobotInfo(ThroneNewManager.curHandler.GetRobotInfo(_thronePos, _roleIdLeft));
                }
                else
                {
                    UserInfo userInfo = UserManager.GetUserInfo(_roleIdLeft);
                    if (userInfo != null)
                    {
                        _leftGroup.HasInfo = true;
                        _leftGroup.SetOtherInfo(userInfo);
                    }
                }

                if (ProjectSetting.IsRobot(_roleIdRight))
                {
                    _rightGroup.HasInfo = true;
                    _rightGroup.SetRobotInfo(ThroneNewManager.curHandler.GetRobotInfo(_thronePos, _roleIdRight));
                }
                else
                {
                    UserInfo userInfo = UserManager.GetUserInfo(_roleIdRight);
                    if (userInfo != null)
                    {
                        _rightGroup.HasInfo = true;
                        _rightGroup.SetOtherInfo(userInfo);
                    }
                }
                // Starts fetching whichever side still lacks info.
                CheckHasInfo();
            }
        }

        /// <summary>
        /// Takes the left id from the first unit that has hero info and isMember, and the right id
        /// from the first such unit without isMember; a set id is never replaced by a later unit.
        /// Units with userId 0 are passed over, so member ids 0 then 501 give left 501. Callers
        /// pass 0 for both ids, which the scan needs in order to pick anything.
        /// </summary>
        private void FindRoleId(FightLogInfoTemp logInfo,ref uint leftRoleId, ref uint rightRoleId)
        {
            for (int i = 0; i < logInfo.fightLogInfos.fightUnitList.Count; i++)
            {
                if (logInfo.fightLogInfos.fightUnitList[i].heroInfo != null)
                {
                    if (logInfo.fightLogInfos.fightUnitList[i].isMember && logInfo.fightLogInfos.fightUnitList[i].heroInfo.userId != leftRoleId && leftRoleId == 0)
                    {
                        leftRoleId = logInfo.fightLogInfos.fightUnitList[i].heroInfo.userId;
                    }

                    if (!logInfo.fightLogInfos.fightUnitList[i].isMember && logInfo.fightLogInfos.fightUnitList[i].heroInfo.userId != rightRoleId && rightRoleId == 0)
                    {
                        rightRoleId = logInfo.fightLogInfos.fightUnitList[i].heroInfo.userId;
                    }
                }
            }

            _roleIdLeft = leftRoleId;
            _roleIdRight = rightRoleId;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// The four subscriptions exist only while the item is enabled, and OnDisable removes the
        /// same four. A hidden row therefore ignores downloads and user replies, and it does not
        /// subscribe twice when shown again.
        /// </summary>
        public override void OnEnable()
        {
            HotfixVcrManager.OnRecordDownLoadComplete += OnDownLoadVcrSuccess;
            UserManager.OnUserInfoResult += OnUserInfoBack;
            UIEventListener.Get(_playVcrBtn).onClick += OnClickPlayerVcr;
            UIEventListener.Get(_damageDetialBtn).onClick += OnClickDetailDamage;
        }

        public override void OnDisable()
        {
            HotfixVcrManager.OnRecordDownLoadComplete -= OnDownLoadVcrSuccess;
            UserManager.OnUserInfoResult -= OnUserInfoBack;
            UIEventListener.Get(_playVcrBtn).onClick -= OnClickPlayerVcr;
            UIEventListener.Get(_damageDetialBtn).onClick -= OnClickDetailDamage;
        }

        /// <summary>
        /// Runs whenever any record download completes. It ignores the given id and retries its own
        /// _recordId, so it fills the row only once that record is available. It checks the robot
        /// definition for null, but marks the side as having info in either case.
        /// </summary>
        private void OnDownLoadVcrSuccess(uint obj)
        {
            FightLogInfoTemp fightLogInfoTemp;
            if (HotfixVcrManager.TryToGetFightLogInfo(_recordId, out fightLogInfoTemp, false))
            {
                _vcrTemp = fightLogInfoTemp;
                TopArenaUtil.SetHeroList3(fightLogInfoTemp.fightLogInfos.fightUnitList, _leftGroup._heroIconList, _rightGroup._heroIconList);
                log = fightLogInfoTemp.fightLogInfos;
                uint leftRoleId = 0;
                uint rightRoleId = 0;
                _leftGroup.SetWin(fightLogInfoTemp.fightLogInfos.isWin);
                _rightGroup.SetWin(!fightLogInfoTemp.fightLogInfos.isWin);
                FindRoleId(fightLogInfoTemp, ref leftRoleId, ref rightRoleId);

                if (ProjectSetting.IsRobot(_roleIdLeft))
                {
                    _leftGroup.HasInfo = true;
                    ThroneRobotDefintion def = ThroneNewManager.curHandler.GetRobotInfo(_thronePos, _roleIdLeft);
                    if (def != null)
                    {
                        _leftGroup.SetRobotInfo(def);
                    }
                }
                else
                {
                    UserInfo userInfo = UserManager.GetUserInfo(_roleIdLeft);
                    if (userInfo != null)
                    {
                        _leftGroup.HasInfo = true;
                        _leftGroup.SetOtherInfo(userInfo);
                    }
                }

                if (ProjectSetting.IsRobot(_roleIdRight))
                {
                    _rightGroup.HasInfo = true;
                    ThroneRobotDefintion def = ThroneNewManager.curHandler.GetRobotInfo(_thronePos, _roleIdRight);
                    if (def != null)
                    {
                        _rightGroup.SetRobotInfo(def);
                    }
                }
                else
                {
                    UserInfo userInfo = UserManager.GetUserInfo(_roleIdRight);
                    if (userInfo != null)
                    {
                        _rightGroup.HasInfo = true;
                        _rightGroup.SetOtherInfo(userInfo);
                    }
                }
                CheckHasInfo();
            }
        }

        /// <summary>
        /// Requests at most one user per call, left before right; the right side is asked only when
        /// the left side has info or no id. With neither side loaded and ids 1001 and 2002, 1001 is
        /// requested first, and its reply through OnUserInfoBack triggers the request for 2002.
        /// Results arrive through OnUserInfoResult rather than a callback.
        /// </summary>
        public void CheckHasInfo()
        {
            if (!_leftGroup.HasInfo && _roleIdLeft != 0)
            {
                UserManager.RequestUserInfo(_roleIdLeft, false, null);
            }
            else if (!_rightGroup.HasInfo && _roleIdRight != 0)
            {
                UserManager.RequestUserInfo(_roleIdRight, false, null);
            }
        }

        /// <summary>
        /// Every enabled item receives every user reply, so the reply is matched against both ids;
        /// one user fills both sides if both ids match. CheckHasInfo then moves on to the side that
        /// is still missing.
        /// </summary>
        private void OnUserInfoBack(UserInfo userInfo)
        {
            if (userInfo.userId == _roleIdLeft)
            {
                _leftGroup.HasInfo = true;
                _leftGroup.SetOtherInfo(userInfo);
            }
            if (userInfo.userId == _roleIdRight)
            {
                _rightGroup.HasInfo = true;
                _rightGroup.SetOtherInfo(userInfo);
            }
            CheckHasInfo();
        }

        public void OnClickPlayerVcr(GameObject btn)
        {
            // Before the replay loads _vcrTemp is null and nothing is played.
            if (_vcrTemp == null)
            {
                return;
            }
            HotfixVcrManager.PlayVcr(_vcrTemp.vcrId, ThroneNewManager.curHandler.GetVcrFightWay(), _vcrTemp);
        }

        /// <summary>
        /// Loads this record into the shared statistics handler after clearing its previous
        /// content, then opens the damage statistics panel.
        /// </summary>
        public void OnClickDetailDamage(GameObject btn)
        {
            if (log != null)
            {
                Dalnoro.App.Fight.FightManager.statisticsHandler.Clear();
                Dalnoro.App.Fight.FightManager.statisticsHandler.fightLogInfo = log;
                ResetHpChangeStatus(log);
                UIManager.ShowModule(HotfixUIModuleName.DamageStatisticsPanel2, null);
            }
        }

        /// <summary>
        /// Walks every round and, through SetStatistics, every nested entry below it, setting
        /// isStatistics to false on each FightHpChangeInfo; a null log does nothing.
        /// </summary>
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
        /// Depth-first recursion over subList; entries of other types are only traversed, and a
        /// null entry or a null sub-list ends that branch.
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
    }
}
