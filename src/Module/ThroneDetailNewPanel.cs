/*
 * Shows one throne holder's profile together with up to three formation slots for a throne
 * position, either all three or a single one. ThronePlayerFormationOpenParm carries the holder's
 * data into Init, which calls RefreshUI to set the background, throne name, formation layout and
 * profile. Robots take formations and profile from the current handler's robot info. Real players'
 * formations come from the handler's MirroTemp cache; missing ones are requested, and
 * OnRequestFormationMirror fills the slots and adds the results to the cache.
 * SixThroneDetailNewPanel reuses all of this behavior under its own type.
 */
using System;
using System.Collections.Generic;
using hot;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Passed to Init as its object. needUserInfoShow chooses between a UserManager lookup and the
    /// profile fields here. mirror lists formation mirror ids in slot order. pos is the 1-based
    /// throne position.
    /// </summary>
    public class ThronePlayerFormationOpenParm {
        public bool needUserInfoShow;
        public bool isThroneTop;
        public string nickName;
        public uint roleId;

        public uint head;
        public uint headBoard;
        public uint title;
        public uint honor;
        public string headPath;
        public uint level;
        public string throneName;
        public uint[] mirror;
        public uint pos;
    }

    /// <summary>
    /// Declares no members, so its behavior is exactly that of ThroneDetailNewPanel.
    /// </summary>
    public class SixThroneDetailNewPanel : ThroneDetailNewPanel
    {

    }

    public class ThroneDetailNewPanel : IGameHotFixPanelInterface {
        UILabel nameLabel;
        PlayerHeadIcon headIcon;
        Transform titileEx;
        Transform honor;
        GameObject fightLogBtn;
        GameObject _historyBtn;

        /// <summary>
        /// The array and format1..format3 hold the same three items. The refresh paths use the
        /// array, while the mirror reply handler uses the named fields.
        /// </summary>
        ThroneFormatNewItem[] formats;
        ThroneFormatNewItem format1;
        ThroneFormatNewItem format2;
        ThroneFormatNewItem format3;
        UILabel throneNameLabel;
        ItemSelector bgShow;
        /// <summary>
        /// Copied from openParm.pos. It lets OnInitBack redraw the same position and is passed to
        /// the fight-log and history panels.
        /// </summary>
        private uint _type;
        private bool powerLimit;
        private ThronePlayerFormationOpenParm openParm;
        public override void Awake() {
            maskClickClose = false;
            nameLabel = transform.Find("Top/NameLabel").GetComponent<UILabel>();
            titileEx = transform.Find("Top/TitleShowExtend");
            honor = transform.Find("Top/honor");
            fightLogBtn = transform.Find("_logBtn").gameObject;
            headIcon = transform.Find("Top/Icon").AddUIComponent<PlayerHeadIcon>();
            formats = new ThroneFormatNewItem[3];
            format1 = HotfixUIUtil.AddHotfixItemComponent<ThroneFormatNewItem>(transform.Find("Bottom/Scroll View/Grid/Item0"));
            format2 = HotfixUIUtil.AddHotfixItemComponent<ThroneFormatNewItem>(transform.Find("Bottom/Scroll View/Grid/Item1"));
            format3 = HotfixUIUtil.AddHotfixItemComponent<ThroneFormatNewItem>(transform.Find("Bottom/Scroll View/Grid/Item2"));
            formats[0] = format1;
            formats[1] = format2;
            formats[2] = format3;
            _historyBtn = transform.Find("_historyBtn").gameObject;
            throneNameLabel = transform.Find("Top/throneNameLabel").GetComponent<UILabel>();
            bgShow = transform.Find("BgShow").AddComponent<ItemSelector>();
            bgShow.Init("Bg", 1);
        }

        /// <summary>
        /// The log and history buttons are hidden on each open. obj is cast to
        /// ThronePlayerFormationOpenParm, and its pos selects the throne.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            fightLogBtn.gameObject.SetActive(false);
            _historyBtn.gameObject.SetActive(false);
            powerLimit = false;
            openParm = obj as ThronePlayerFormationOpenParm;
            _type = openParm.pos;
            RefreshUI(openParm.pos);
        }

        private void RefreshUI(uint type)
        {
            // Positions are 1-based, so pos 1 selects background index 0.
            bgShow.SelectIndex = (int)type - 1;
            throneNameLabel.text = String.Format(LangDefined.GetText("{0}王座"), ThroneNewManager.curHandler.GetThroneName(type));
            // Exactly three formations gives the three-slot layout; any other count uses the
            // single-slot layout.
            if (ThroneNewManager.curHandler.ShowFormationCount(type) == 3)
            {
                RefreshFormationUI3();
            }
            else
            {
                RefreshFormationUI1();
            }
            RefreshUserInfoUI();
        }

        /// <summary>
        /// All three slots are first reset to unknown. Each mirror id is stored on its slot, but
        /// only the first two slots can be filled from MirroTemp, so the third stays unknown.
        /// Example: with ids {10, 11, 12}, 10 cached and 11 not, slot 0 is filled and all three ids
        /// are requested.
        /// </summary>
        private void RefreshFormationUI3()
        {
            if (ProjectSetting.IsRobot(openParm.roleId)) //机器人
            {
                var robotInfo = ThroneNewManager.curHandler.GetRobotInfo(openParm.pos, openParm.roleId);
                formats[0].Show(robotInfo.formation[0]);
                formats[1].Show(robotInfo.formation[1]);
                formats[2].ShowAsUnknow();
            }
            else
            {
                var startIdx = 0;
                var hasInTemp = false;
                var missInTemp = false;
                for (int i = startIdx; i < 3; i++)
                {
                    formats[i].ShowAsUnknow();
                }

                var mirrorIds = openParm.mirror;
                if (mirrorIds != null && mirrorIds.Length != 0)
                {
                    foreach (var mirrorid in mirrorIds)
                    {
                        var info = ThroneNewManager.curHandler.MirroTemp.Find((p) => p.mirrorId == mirrorid);
                        formats[startIdx].mirrorId = mirrorid;
                        if (info != null && startIdx != 2)
                        {
                            formats[startIdx].Refresh(info);
                            hasInTemp = true;
                        }
                        else if (startIdx != 2)
                        {
                            missInTemp = true;
                        }
                        startIdx ++;
                    }
                }

                // The whole id list is requested when any of the first two ids is not cached.
                // Only a full cache hit on those two sends no request.
                if ((!hasInTemp || missInTemp) && mirrorIds != null)
                {
                    // Copies the ids into a list, which is the type RequestFormationMirror takes.
                    List<uint> requestIds = new List<uint>();
                    requestIds.AddRange(mirrorIds);
                    FightManager.formationHandler.RequestFormationMirror(requestIds);
                }
            }
        }

        /// <summary>
        /// Only slot 0 is used here. On a cache miss, mirrorId is set before the request so that
        /// OnRequestFormationMirror recognises the reply for format1.
        /// </summary>
        private void RefreshFormationUI1()
        {
            if (ProjectSetting.IsRobot(openParm.roleId)) //机器人
            {
                var robotInfo = ThroneNewManager.curHandler.GetRobotInfo(openParm.pos, openParm.roleId);
                formats[0].Show(robotInfo.formation[0]);
                formats[1].Hide();
                formats[2].Hide();
            }
            else
            {
                if (openParm.mirror != null && openParm.mirror.Length != 0)
                {
                    var mirrorId = openParm.mirror[0];
                    var info = ThroneNewManager.curHandler.MirroTemp.Find((p) => p.mirrorId == mirrorId);
                    if (info != null)
                    {
                        formats[0].Refresh(info);
                    }
                    else
                    {
                        formats[0].mirrorId = mirrorId;
                        var mirrorIds = new List<uint>();
                        mirrorIds.Add(mirrorId);
                        FightManager.formationHandler.RequestFormationMirror(mirrorIds);
                    }
                }
                formats[1].Hide();
                formats[2].Hide();
            }
        }

        /// <summary>
        /// Robots get a UserInfo built from their robot info. With needUserInfoShow the cached user
        /// is used or requested, and the reply comes back through OnUserInfoResult into this
        /// method. Otherwise the profile comes straight from openParm.
        /// </summary>
        void RefreshUserInfoUI() {
            if (ProjectSetting.IsRobot(openParm.roleId)) //机器人
            {
                var info = ThroneNewHelper.GetRobotUserInfo(ThroneNewManager.curHandler.GetRobotInfo(openParm.pos, openParm.roleId));
                RefreshUserInfo(info);
            }
            else {
                if (openParm.needUserInfoShow) {
                    var info = UserManager.GetUserInfo(openParm.roleId);
                    if (info != null) {
                        RefreshUserInfo(info);
                    }
                    else {
                        UserManager.RequestUserInfo(openParm.roleId, false);
                    }
                }
                else {
                    RefreshUserInfoUI(openParm);
                }
            }
        }

        private void RefreshUserInfo(UserInfo userInfo) {
            nameLabel.text = userInfo.nickName;
            headIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath);
            headIcon.levelLabel = userInfo.level.ToString();

            // A missing "TitleId" or "HonorId" key leaves the string null before
            // StringExtend.ToUInt32 converts it.
            string title;
            userInfo.passHotData.TryGetValue("TitleId", out title);
            UIUtil.AddTitle(titileEx, StringExtend.ToUInt32(title), false, 2, 1);
            string honorId;
            userInfo.passHotData.TryGetValue("HonorId", out honorId);
            UIUtil.AddHonor(honor, StringExtend.ToUInt32(honorId), false, 2, 1);
        }

        /// <summary>
        /// Used when the caller already supplied the profile, so no user lookup is needed.
        /// </summary>
        private void RefreshUserInfoUI(ThronePlayerFormationOpenParm openParm) {
            nameLabel.text = openParm.nickName;
            headIcon.Init(openParm.head, openParm.headBoard, openParm.headPath);
            headIcon.levelLabel = openParm.level.ToString();
            UIUtil.AddTitle(titileEx, openParm.title, false, 2, 1);
            UIUtil.AddHonor(honor, openParm.honor, false, 2, 1);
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

        /// <summary>
        /// Each subscription is removed in OnDisable, so showing the panel again does not stack
        /// handlers.
        /// </summary>
        public override void OnEnable()
        {
            UserManager.OnUserInfoResult += OnUserInfoResult;
            ThroneNewManager.OnCurInitBack += OnInitBack;
            FightManager.formationHandler.OnRequestFormationMirror += OnRequestFormationMirror;
            UIEventListener.Get(fightLogBtn).onClick += OnClickFightLogBtn;
            UIEventListener.Get(_historyBtn).onClick += OnClickThroneHistoryBtn;
        }

        private void OnUserInfoResult(UserInfo userInfo)
        {
            // Skips replies for other users, since this event fires for every user-info result.
            if (openParm.roleId == userInfo.userId) {
                RefreshUserInfoUI();
            }
        }

        public override void OnDisable()
        {
            UserManager.OnUserInfoResult -= OnUserInfoResult;
            ThroneNewManager.OnCurInitBack -= OnInitBack;
            FightManager.formationHandler.OnRequestFormationMirror -= OnRequestFormationMirror;
            UIEventListener.Get(fightLogBtn).onClick -= OnClickFightLogBtn;
            UIEventListener.Get(_historyBtn).onClick -= OnClickThroneHistoryBtn;
        }

        /// <summary>
        /// When the current handler finishes initializing, the same position is redrawn so robot
        /// data and the cache lookups use the new state.
        /// </summary>
        void OnInitBack() {
            RefreshUI(_type);
        }

        private void OnClickFightLogBtn(GameObject btn) {
            UIManager.ShowModule(HotfixUIModuleName.ThroneFightRecordPanel, _type);
        }

        private void OnClickThroneHistoryBtn(GameObject btn) {
            UIManager.ShowModule(HotfixUIModuleName.ThroneLogPanel, _type);
        }

        /// <summary>
        /// Replies are matched by position: obj[0] goes to format1 and obj[1] to format2, each only
        /// when its id equals the mirrorId set earlier. Matches are added to MirroTemp when absent,
        /// so later opens hit the cache. An empty reply refreshes format1 with null, and the third
        /// slot is reset to unknown whenever the layout shows more than two formations.
        /// </summary>
        private void OnRequestFormationMirror(List<FightMirrorInfo> obj) {
            if (obj.Count >= 1) {
                if (obj[0].mirrorId == format1.mirrorId) {
                    format1.Refresh(obj[0]);
                    if (ThroneNewManager.curHandler.MirroTemp.FindIndex((p) => p.mirrorId == obj[0].mirrorId) == -1) {
                        ThroneNewManager.curHandler.MirroTemp.Add(obj[0]);
                    }
                }
            }
            else {
                format1.Refresh(null);
            }
            if (obj.Count >= 2) {
                if (obj[1].mirrorId == format2.mirrorId) {
                    format2.Refresh(obj[1]);
                    if (ThroneNewManager.curHandler.MirroTemp.FindIndex((p) => p.mirrorId == obj[1].mirrorId) == -1) {
                        ThroneNewManager.curHandler.MirroTemp.Add(obj[1]);
                    }
                }

            }
            else if (ThroneNewManager.curHandler.ShowFormationCount(_type) > 1) {
                format2.Refresh(null);
            }
            if (ThroneNewManager.curHandler.ShowFormationCount(_type) > 2) {
                format3.ShowAsUnknow();
            }
        }
    }
}
