/*
 * Shows the holder of one throne seat in the six-throne view, and adds a match rank label and a
 * rank-detail button to the base player info group. Init lets the base class set up the seat, then
 * fills in the rank. While the object is enabled, the rank is filled in again whenever
 * ThroneNewManager raises CurRankChange. The name, head icon, title and honor come from one of
 * three places, chosen by the role id: the local user, the user cache, or the current handler's
 * robot definition. A user who is not in the cache triggers a request instead of a redraw.
 */
using UnityEngine;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class SixThoneNewPlayerInfoShowGroup : SixThonePlayerInfoShowGroup
    {
        private UILabel _matchRankLabel;
        private GameObject _matchRankBtn;

        /// <summary>
        /// Public so the owning panel can set its tween target to the selected seat's model and
        /// hook drag events on its object.
        /// </summary>
        public UIButtonScale _buttonScale;


        #region 必要的生命周期

        public override void Awake()
        {
            base.Awake();
            // The child names must match the prefab, because Find returns null for a missing child
            // and the member access on that result would then throw.
            _matchRankLabel = transform.Find("_rankLabel").GetComponent<UILabel>();
            _matchRankBtn = transform.Find("_rankDetailBtn").gameObject;
            _buttonScale = _matchRankBtn.GetComponent<UIButtonScale>();
        }
        #endregion


        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="pos"></param>
        public override void Init(int pos)
        {
            base.Init(pos);
            // The rank is recomputed on each Init because the check below depends on this group's
            // _pos.
            RefreshRank();
        }

        private void RefreshRank()
        {
            // The handler holds a single rank tied to _matchPos, so only the group showing that
            // seat displays a number. For example, with _matchPos 3 and _rank 12, the seat-3 group
            // shows "12" and every other group shows the not-ranked text. A rank of 0 also counts
            // as not ranked.
            if (_pos != ThroneNewManager.curHandler._matchPos || ThroneNewManager.curHandler._rank == 0)
            {
                _matchRankLabel.text = LangDefined.GetText("未上榜");
            }
            else
            {
                _matchRankLabel.text = ThroneNewManager.curHandler._rank.ToString();
            }
        }

        public override void RefreshUserInfo()
        {

            // Robot role ids take their display data from the current handler instead of from user
            // info.
            if (!ProjectSetting.IsRobot(_roleId))
            {
                // The local player is drawn straight from UserManager's own fields, with no cache
                // lookup.
                if (_roleId == UserManager.roleId)
                {
                    nickName.text = UserManager.nickname;
                    HeadIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, string.Empty, 1);
                    UIUtil.AddTitle(titleShow, HotfixUserManager.titleId, false, 2, 1);
                    HotfixUIUtil.AddHonor(honorShow, HotfixUserManager.honorId, false, 2, 1);
                }
                else
                {

                    UserInfo info = UserManager.GetUserCacheInfo(_roleId);

                    if (info != null)
                    {
                        InitUserInfo(info);
                        //这个就不用刷新头像了 拿去 头像 都貌似会刷新头像
                    }
                    else
                    {
                        // This path only sends the request and changes no label.
                        HotUserManager.ReqUserInfo(_roleId);
                    }
                }
            }
            else
            {
                // The robot definition is looked up by both seat and role id.
                ThroneRobotDefintion robotDef = ThroneNewManager.curHandler.GetRobotInfo(_pos, _roleId);

                nickName.text = robotDef.name;
                HeadIcon.Init(robotDef.headImg, robotDef.headBorder);
                //里面已经割除了0值的情况
                UIUtil.AddTitle(titleShow, robotDef.title, false, 2, 1);
                HotfixUIUtil.AddHonor(honorShow, robotDef.honor, false, 2, 1);
            }
        }


        public override void OnEnable()
        {
            base.OnEnable();

            // Each subscription here is removed in OnDisable, so a disabled group neither opens
            // panels nor reacts to rank changes.
            UIEventListener.Get(_matchRankBtn).onClick += OnClikcMatchRandDetail;
            ThroneNewManager.CurRankChange += OnRankRefresh;
        }
        public override void OnDisable()
        {
            base.OnDisable();
            UIEventListener.Get(_matchRankBtn).onClick -= OnClikcMatchRandDetail;
            ThroneNewManager.CurRankChange -= OnRankRefresh;
        }


        protected override void OnClickDetail(GameObject go)
        {

            ThroneNewMultiFuncListPanelOpenData openData = new ThroneNewMultiFuncListPanelOpenData();

            // The detail panel receives this seat number and a flag of 0.
            openData.pos = (int)_pos;
            openData.flag = 0;

            UIManager.ShowModule(
                HotfixUIModuleName.ThroneNewMultiFuncListPanel, openData);
        }





        void OnRankRefresh()
        {
            RefreshRank();
        }

        /// <summary>
        /// Does the same as OnClickRankBtn: both open the match panel with this seat.
        /// </summary>
        void OnClikcMatchRandDetail(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel,_pos);
        }
        protected override void OnClickRankBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneNewMatchPanel, _pos) ;
        }
    }
}
