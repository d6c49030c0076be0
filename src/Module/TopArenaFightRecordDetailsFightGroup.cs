/*
 * Shows one recorded fight as two sides (name, fight power, win or fail, hero icons) and opens a
 * damage-statistics replay. Awake binds a TopArenaFightRecordPlayerInfoGroup to the Left and Right
 * children. Init stores the record id and info, then ShowInfos draws from the cached hero-only
 * fight log, or clears the icons when no log is available. Download-complete events, subscribed
 * while enabled, redraw the row when this record's log arrives. The detail button replays the full
 * log, or attaches a one-shot handler that replays it once it has downloaded.
 */
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TopArenaFightRecordDetailsFightGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Which group shows the local player depends on the fight units in ShowInfos, not on left
        /// or right by itself.
        /// </summary>
        private TopArenaFightRecordPlayerInfoGroup _leftGroup;
        private TopArenaFightRecordPlayerInfoGroup _rightGroup;
        private GameObject _damageDetialBtn;

        private int _recordId;
        private TopArenaFightRecordInfo _recordInfo;

        public override void Awake()
        {
            // 因为 定义的直接绑死在这里，只能自己new出来了
            HotfixItem left1st = transform.Find("Left").AddComponent<HotfixItem>();
            // Binding by type name makes the item's panel a TopArenaFightRecordPlayerInfoGroup.
            // The as cast would give null for any other type.
            left1st.InitWithHotfixName(typeof(TopArenaFightRecordPlayerInfoGroup).Name);
            _leftGroup = left1st.panel as TopArenaFightRecordPlayerInfoGroup;

            HotfixItem right1st = transform.Find("Right").AddComponent<HotfixItem>();
            right1st.InitWithHotfixName(typeof(TopArenaFightRecordPlayerInfoGroup).Name);
            _rightGroup = right1st.panel as TopArenaFightRecordPlayerInfoGroup;

            _damageDetialBtn = transform.Find("DetailBtn").gameObject;

            _damageDetialBtn.name = "xxx";
        }
        public void Init(int recordId, TopArenaFightRecordInfo info)
        {
            _recordId = recordId;
            _recordInfo = info;

            // A null info draws nothing, so the row keeps its previous contents.
            if (_recordInfo != null)
            {
                FightLogInfoTemp fightLogInfoTemp;
                // Without a log the icons are cleared. OnRecordDownSuccess redraws when
                // HotfixVcrManager reports this record id downloaded.
                if (HotfixVcrManager.TryToGetOnlyHeroFightLogInfo((uint)_recordId, out fightLogInfoTemp))
                {
                    ShowInfos(fightLogInfoTemp.fightLogInfos);
                }
                else
                {
                    ShowInfos(null);
                }
            }
        }

        private void ShowInfos(FightLogInfo fightLogInfo)
        {
            // The first unit with heroInfo and isMember decides the side: the local role means
            // left. With no such unit, isLeftMember stays false and the player is drawn on the
            // right.
            bool isLeftMember = false;
            if (fightLogInfo == null)
            {
                TopArenaUtil.SetHeroList3(null, _leftGroup._heroIconList, _rightGroup._heroIconList);
                return;
            }
            foreach (var heroData in fightLogInfo.fightUnitList)
            {
                if (heroData.heroInfo != null && heroData.isMember && heroData.heroInfo.userId == UserManager.roleId)
                {
                    isLeftMember = true;
                    break;
                }
                else if (heroData.heroInfo != null && heroData.isMember && heroData.heroInfo.userId != UserManager.roleId)
                {
                    isLeftMember = false;
                    break;
                }
            }
            if (_recordInfo != null)
            {
                var isWin = fightLogInfo.isWin;
                // Whichever side the player takes, the other side shows the profile for
                // _recordInfo.UserId.
                if (isLeftMember)
                {
                    _leftGroup.SetSelfInfo(_recordInfo);
                    _rightGroup.SetOtherInfo(_recordInfo.UserId, _recordInfo);
                }
                else
                {
                    _rightGroup.SetSelfInfo(_recordInfo);
                    _leftGroup.SetOtherInfo(_recordInfo.UserId, _recordInfo);
                }

                int leftFightPower;
                int rightFightPower;
                // CalcFightPower splits the units into a left total and a right total.
                TopArenaUtil.CalcFightPower(fightLogInfo.fightUnitList, out leftFightPower, out rightFightPower);

                _leftGroup.SetFightPower(leftFightPower.ToString());
                ArenaDefenceInfo info;
                // For robot opponents, the right value is replaced with the cached defence
                // fightPower when it is available.
                if (ProjectSetting.IsRobot(_recordInfo.UserId) &&
                    HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_recordInfo.UserId, out info))
                {
                    rightFightPower = (int)info.fightPower;
                }
                _rightGroup.SetFightPower(rightFightPower.ToString());

                TopArenaUtil.SetHeroList3(fightLogInfo.fightUnitList, _leftGroup._heroIconList, _rightGroup._heroIconList);
                // Left takes isWin and right takes its opposite, so exactly one side shows a win.
                _leftGroup.SetWin(isWin);
                _rightGroup.SetWin(!isWin);
            }
            else
            {
                TopArenaUtil.SetHeroList3(null, _leftGroup._heroIconList, _rightGroup._heroIconList);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_damageDetialBtn).onClick += OnClickDamageDetail;
            HotfixVcrManager.OnRecordDownLoadComplete += OnRecordDownSuccess;
            HotfixVcrManager.OnLoadRecordErro += OnRecordDownErro;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_damageDetialBtn).onClick -= OnClickDamageDetail;
            HotfixVcrManager.OnRecordDownLoadComplete -= OnRecordDownSuccess;
            HotfixVcrManager.OnLoadRecordErro -= OnRecordDownErro;

            // Also removes the one-shot replay handler that OnClickDamageDetail may have added, so
            // a pending download does not start a replay while the row is hidden.
            HotfixVcrManager.OnRecordDownLoadComplete -= OnSeeingStaticsRecordDownSuccess;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Download events are shared by every row, so only this row's record id triggers a redraw.
        /// </summary>
        private void OnRecordDownSuccess(uint recordId)
        {
            if (recordId == _recordId)
            {
                FightLogInfoTemp fightLogInfoTemp;
                if (HotfixVcrManager.TryToGetOnlyHeroFightLogInfo((uint)_recordId, out fightLogInfoTemp, false))
                {
                    ShowInfos(fightLogInfoTemp.fightLogInfos);
                }
            }
        }

        /// <summary>
        /// Works as a one-shot: once its id matches, it unsubscribes itself whether or not the log
        /// could be read.
        /// </summary>
        private void OnSeeingStaticsRecordDownSuccess(uint recordId)
        {
            if (recordId == _recordId)
            {
                FightLogInfoTemp fightLogInfoTemp;
                if (HotfixVcrManager.TryToGetFightLogInfo((uint)_recordId, out fightLogInfoTemp, false))
                {
                    // Statistics are cleared and every round's info tree is reset before playing,
                    // so the replay starts from fresh values.
                    FightManager.statisticsHandler.Clear();
                    foreach (FightRoundInfo fightRoundInfo in fightLogInfoTemp.fightLogInfos.fightRoundList)
                    {
                        ResetFightRecordInfo(fightRoundInfo);
                    }

                    // LastOpen records this id on the record panel before PlayVcr is called with
                    // 200.
                    TopArenaFightRecordPanel.LastOpen = _recordId;
                    HotfixVcrManager.PlayVcr((uint)_recordId, 200, fightLogInfoTemp);
                }
                HotfixVcrManager.OnRecordDownLoadComplete -= OnSeeingStaticsRecordDownSuccess;
            }
        }

        private void OnRecordDownErro(uint recordId)
        {
            // Compares as long, so the int field and the uint argument match for ids in the int
            // range.
            if (_recordId == (long)recordId)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("加载阵容数据失败"), 1f);
            }
        }

        /// <summary>
        /// Depth-first reset of a node and every descendant in subList. Null nodes and null
        /// sub-lists are skipped.
        /// </summary>
        private static void ResetFightRecordInfo(BaseFightInfo info)
        {
            if (info != null)
            {
                info.Reset();
                if (info.subList != null)
                {
                    for (int i = 0; i < info.subList.Count; i++)
                    {
                        ResetFightRecordInfo(info.subList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// When the full log is cached, this takes the same clear, reset and play path as the
        /// download handler.
        /// </summary>
        private void OnClickDamageDetail(GameObject btn)
        {
            FightLogInfoTemp fightLogInfoTemp;
            if (HotfixVcrManager.TryToGetFightLogInfo((uint)_recordId, out fightLogInfoTemp))
            {
                FightManager.statisticsHandler.Clear();
                foreach (FightRoundInfo fightRoundInfo in fightLogInfoTemp.fightLogInfos.fightRoundList)
                {
                    ResetFightRecordInfo(fightRoundInfo);
                }
                TopArenaFightRecordPanel.LastOpen = _recordId;
                HotfixVcrManager.PlayVcr((uint)_recordId, 200, fightLogInfoTemp);
            }
            else
            {
                // Removing before adding keeps exactly one subscription, however many times the
                // button is pressed before the download completes.
                HotfixVcrManager.OnRecordDownLoadComplete -= OnSeeingStaticsRecordDownSuccess;
                HotfixVcrManager.OnRecordDownLoadComplete += OnSeeingStaticsRecordDownSuccess;
            }
        }
    }
}
