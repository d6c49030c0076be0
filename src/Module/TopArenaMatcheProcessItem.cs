/*
 * Drives one bracket slot, showing a head icon or a placeholder for a TopArenaChampionInfo,
 * attaching a like widget and setting click behaviour. Awake must run before Init, which uses the
 * icon, placeholder and Like anchor found there. Whether the player is shown, greyed or clickable
 * depends on the match time and the state TopArenaUtil reports.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaMatcheProcessItem : IGameHotFixItemInterface
    {
        public UnityEngine.GameObject likeItemPrefab;
        TopArenaChampionInfo Info;
        PlayerHeadIcon icon;
        UnityEngine.GameObject defaultIcon;
        bool isChampion;
        TopArenaLikeItem likeItem;
        UnityEngine.Transform like;
        public override void Awake()
        {
            icon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.gameObject);
            icon.SetSize(100, 100);
            icon.clickEnabled = false;
            defaultIcon = this.transform.Find("DefaultIcon").gameObject;
            like = this.transform.Find("Like");
        }

        public void Init(TopArenaChampionInfo info, DateTime cur, bool isChampion)
        {
            // The like widget is created once, on the first Init that has both the prefab and the
            // Like node; it is then refreshed with the new info on every call, including null.
            if (likeItem == null && likeItemPrefab != null&&like!=null)
            {
                var likeGo = NGUITools.AddChild(like, likeItemPrefab);
                var item = likeGo.GetComponent<HotfixItem>();
                item.InitAwake();
                likeItem = item.panel as TopArenaLikeItem;
            }
            this.Info = info;
            this.isChampion = isChampion;
            if (likeItem != null)
            {
                likeItem.Init(this.Info);
            }
            if (Info == null)
            {
                icon.gameObject.SetActive(false);
                defaultIcon.SetActive(true);
                return;
            }
            // A result timed after the next match time, or exactly at it for the champion slot,
            // stays behind the placeholder.
            DateTime now = TopArenaUtil.GetNextMatcheTime(cur);
            if (Info.Time > now || (Info.Time == now && isChampion == true))
            {
                icon.gameObject.SetActive(false);
                defaultIcon.SetActive(true);
                return;
            }
            icon.gameObject.SetActive(true);
            defaultIcon.SetActive(false);
            icon.Init(Info.HeadImgId, Info.HeadBorderId, string.Empty, (byte)1);
            // Only round-16 entries with IsFail 0 lose their name; every other entry shows its
            // nickname.
            var boolen = Info.Type == 16 && Info.IsFail == 0;
            icon.nameLabel = boolen ? string.Empty : Info.Nickname;//前台需要把name清除
            icon.levelLabel = Info.Level.ToString();
            // States 1 and 2 draw in colour and state 3 greys losers; any other state makes no
            // SetGray call here.
            int state = TopArenaUtil.GetMatchState(Info.Time);
            if (state == 1 || state == 2)
            {
                icon.SetGray(false);
            }
            else if (state == 3)
            {
                icon.SetGray(!Info.IsWin);//胜利放彩色，不是图则放黑白
            }
            // Formation tips are registered only for other players and only in states 2 and 3; in
            // state 1 OnItemClick shows a float tip instead.
            if (Info.UserId != UserManager.roleId)
            {
                if (state == 2 || state == 3)
                {
                    TipsManager.RegisterClick(HotfixUITipsSkinType.TopArenaFormationTipsSkin, this.gameObject, TipsModel.FormationOtherPanel, Info.UserId);
                }
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(this.gameObject);
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
        }

        public override void Start()
        {
            
        }

        void OnItemClick(UnityEngine.GameObject go)
        {
            if(Info==null)
            {
                return;
            }
            var state = TopArenaUtil.GetMatchState(Info.Time);//是否为准备时期
            if (state == 1)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("准备期无法查看阵容!"));
                return;
            }
        }
    }
}
