/*
 * Shows one opponent row in a throne match list and starts a challenge or opens a formation view
 * for that opponent. Awake caches the child widgets; Init fills them from a ThronePlayerInfo,
 * builds the detailParm used by the formation panel, and sets the fight button state. While
 * enabled, clicks are wired and RefreshBtnState runs every second, re-evaluating remaining fights
 * and the top-rank protection window against ThroneNewManager.curHandler. Both click handlers read
 * detailParm, so they depend on Init having run first.
 */
using Qingame.Utils;
using System;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    /// <summary>
    /// Hotfix UI item for one match opponent; rank, roleId and pos hold that opponent's identity
    /// for button checks and the fight callback.
    /// </summary>
    public class ThroneNewMatchItem: IGameHotFixItemInterface
    {
        private UILabel _nickNameLabel;
        private UILabel _levelLabbel;
        private RankGroup _rankGroup;
        private Transform _titleShow;
        private Transform _honorShow;
        private PlayerHeadIcon head;
        private GameObject _formationBtn;
        private GameObject _fightBtn;
        private UILabel _fightLabel;
        public Action<uint> OnClickFightCallBack; //当前选择挑战的对手ID
        public uint rank;
        public uint roleId;
        public int pos;
        private ThronePlayerFormationOpenParm detailParm;
        /// <summary>
        /// Each lookup assumes the named child exists under this transform; RankGroup is added as a
        /// new component rather than fetched.
        /// </summary>
        public override void Awake()
        {
            _nickNameLabel = transform.Find("NicknameLabel").GetComponent<UILabel>();
            _levelLabbel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
            _titleShow = transform.Find("TitleShowExtend").transform;
            _honorShow = transform.Find("HonorShowExtend").transform;
            _formationBtn = transform.Find("formationBtn").gameObject;
            _fightBtn = transform.Find("fightBtn").gameObject;
            _fightLabel = transform.Find("fightBtn/label").GetComponent<UILabel>();
            head = App.Loader.AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
        }
        /// <summary>
        /// pos is kept as the index later passed to curHandler.GetData for the protection check.
        /// </summary>
        public void Init(Dalnoro.App.ThroneNew.ThronePlayerInfo target, int pos)
        {
            this.pos = pos;
            roleId = target.arenaPlayerInfo.userId;
            rank = target.arenaPlayerInfo.rank;
            head.Init(target.arenaPlayerInfo.headImgId, target.arenaPlayerInfo.headBorder, target.arenaPlayerInfo.headPath, 1);
            _nickNameLabel.text = target.arenaPlayerInfo.name;
            _levelLabbel.text = target.arenaPlayerInfo.level.ToString();
            _rankGroup.Init(target.arenaPlayerInfo.rank);
            // The success result is ignored; the looked-up TitleId and HonorId values feed both
            // the displayed badges and detailParm.
            target.arenaPlayerInfo.passHotData.TryGetValue("TitleId", out var titleId);
            App.UI.UIUtil.AddTitle(_titleShow, titleId.ToUInt32(), false, 2);
            target.arenaPlayerInfo.passHotData.TryGetValue("HonorId", out var honorId);
            App.Util.HotfixUIUtil.AddHonor(_honorShow, honorId.ToUInt32(), false, 2);
            this.detailParm = new ThronePlayerFormationOpenParm();
            detailParm.roleId = this.roleId;
            detailParm.nickName = target.arenaPlayerInfo.name;
            detailParm.level = target.arenaPlayerInfo.level;
            detailParm.title = titleId.ToUInt32();
            detailParm.honor = honorId.ToUInt32();
            detailParm.head = target.arenaPlayerInfo.headImgId;
            detailParm.headBoard = target.arenaPlayerInfo.headBorder;
            detailParm.headPath = target.arenaPlayerInfo.headPath;
            // The panel position comes from the handler's current _matchPos, not from this item's
            // pos field.
            detailParm.pos = Dalnoro.App.ThroneNew.ThroneNewManager.curHandler._matchPos;
            detailParm.throneName = Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.GetThroneName(Dalnoro.App.ThroneNew.ThroneNewManager.curHandler._matchPos);
            detailParm.isThroneTop = false;
            detailParm.needUserInfoShow = true;
            // Only non-robot opponents get a mirror id; for robots it keeps its default.
            if (!ProjectSetting.IsRobot(this.roleId))
            {
                detailParm.mirror = target.mirrorId;
            }
            RefreshBtnState();
        }
        public void RefreshBtnState()
        {
            // Fighting needs at least one remaining fight; zero greys the button.
            var canFight = Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.GetLeftFightTime() > 0;
            var isInProtect = false;
            // Protection applies only to a real player holding rank 1. Example: with
            // Throne_protectTime 300 and a throne start 120 seconds ago in server local time,
            // offset 120 < 300, so the row is protected if that throne's holder is still this
            // roleId.
            if (rank == 1 && !ProjectSetting.IsRobot(roleId))
            {
                var data = Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.GetData(pos);
                var offset = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - Dalnoro.App.TimeDate.TimeUtil.ToServerLocalDateTime(data.startTime);
                if (data.roleId == roleId && offset.TotalSeconds < Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.Throne_protectTime)
                {
                    isInProtect = true;
                }
            }
            if (canFight == false || isInProtect)
            {
                _fightBtn.GetComponent<UIWidget>().SetGray(true);
            }
            else
            {
                _fightBtn.GetComponent<UIWidget>().SetGray(false);
            }
            // A protected row shows the protection text even when fights remain; otherwise it
            // shows the localized challenge text.
            if (!isInProtect)
            {
                _fightLabel.text = LangDefined.GetText("挑战");
            }
            else
            {
                _fightLabel.text = string.Format("保护期");
            }
        }
        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Removes exactly what OnEnable added, so re-enabling does not stack handlers and the
            // per-second refresh stops while hidden.
            UIEventListener.Get(_fightBtn).onClick -= OnClickFightBtn;
            UIEventListener.Get(_formationBtn).onClick -= OnClickFormationBtn;
            Tick.RemoveSecondsInvoke(RefreshBtnState);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightBtn).onClick += OnClickFightBtn;
            UIEventListener.Get(_formationBtn).onClick += OnClickFormationBtn;
            Tick.AddSecondsInvoke(RefreshBtnState);
        }

        public override void Start()
        {
            
        }

        private void OnClickFormationBtn(GameObject go)
        {
            // The three-throne handler type selects the three-throne detail panel; any other
            // handler opens the six-throne one.
            if (Dalnoro.App.ThroneNew.ThroneNewManager.curHandler is Dalnoro.App.ThroneNew.BaseThreeThroneNewHandler)
            {
                App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ThroneDetailNewPanel, detailParm);
            }
            else
            {
                App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.SixThroneDetailNewPanel, detailParm);
            }
        }
        private void OnClickFightBtn(GameObject go)
        {
            // Repeats the protection check at click time, so a click inside the window only shows
            // a tip, even between per-second refreshes.
            if (rank == 1 && !ProjectSetting.IsRobot(roleId))
            {
                var data = Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.GetData(pos);
                var offset = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - Dalnoro.App.TimeDate.TimeUtil.ToServerLocalDateTime(data.startTime);
                if (data.roleId == roleId && offset.TotalSeconds < Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.Throne_protectTime)
                {
                    Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("处于王座保护期,无法挑战"));
                    return;
                }
            }
            // A fresh UserInfo replaces any earlier opponent, so the battle sees only this row's
            // name and head data.
            Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.fightOtherInfo = new Dalnoro.App.User.UserInfo();
            Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.fightOtherInfo.nickName = detailParm.nickName;
            Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.fightOtherInfo.headId = detailParm.head;
            Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.fightOtherInfo.headBorderId = detailParm.headBoard;
            Dalnoro.App.ThroneNew.ThroneNewManager.curHandler.fightOtherInfo.headPath = detailParm.headPath;

            // The callback gets the opponent's roleId; with no subscriber the click only sets
            // fightOtherInfo.
            if (OnClickFightCallBack != null)
            {
                OnClickFightCallBack(roleId);
            }
        }
    }
}
