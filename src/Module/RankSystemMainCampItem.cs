/*
 * Loop-list cell that previews one ranking type: its name, the top entry's name, score and head
 * icon, a camp or fight-power icon chosen by style, and a red-point tip. Init stores the type and
 * requests the ranking when RankManager has none for it. OnEnable listens for OnRankListBack so
 * RefreshUI runs again when that type's list arrives, and OnDisable removes the listeners. A click
 * opens RankSystemRankSubPanel when CheckRankType allows it.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    internal class RankSystemMainCampItem : IGameHotFixLoopItemInterface
    {
        private UILabel rankTypeLabel;
        private UILabel username;
    
        private UILabel score;
        private UILabel none;
        private PlayerHeadIcon headIcon;         // 头像 
        private UISprite campIcon;                // 阵营
        private UISprite fightPowerIcon;          // 战力 
        private UnityEngine.GameObject redPoint;
        private RankInfoList<RankInfo> rankInfo;
        private uint rankType;
        private RSRanksData data;
        private UnityEngine.Transform _titleShow;
        public override void Awake()
        {
            UnityEngine.Transform transform = gameObject.transform;
            username = transform.Find("Name").GetComponent<UILabel>();
            rankTypeLabel = transform.Find("RankTypeLabel").GetComponent<UILabel>();
            score = transform.Find("Score").GetComponent<UILabel>();
            none = transform.Find("None").GetComponent<UILabel>();
            headIcon = transform.Find("PlayerHeadIcon").AddUIComponent<PlayerHeadIcon>();
            campIcon = transform.Find("Icon").GetComponent<UISprite>();
            fightPowerIcon = transform.Find("FightPowerIcon").GetComponent<UISprite>();
            redPoint = transform.Find("RedPoint").gameObject;
            _titleShow = transform.Find("TitleShowExtend");
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            // RankType must be a boxed uint because it is unboxed with (uint). An Info that is not
            // an RSRanksData leaves data null, and data is only passed on when the cell is
            // clicked.
            rankType = (uint)info.hotfixExtendedDict["RankType"];
            data = info.hotfixExtendedDict["Info"] as RSRanksData;
            // The list is requested only when RankManager has none for this type; the reply
            // reaches RefreshUI through OnRankListBack.
            if (!RankManager.HasRankListData((RankType)rankType))
            {
                RankManager.RequestRankList((RankType)rankType);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removing both handlers here pairs with OnEnable, so enabling the cell again does not
            // add a second click or list-back handler.
            UIEventListener.Get(gameObject).onClick -= OnClick;
            RankManager.OnRankListBack -= RankManager_OnRankListBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClick;
            RankManager.OnRankListBack += RankManager_OnRankListBack;
        }

        public override void Start()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            uint style = RankSystemHelper.TypeToStyle(rankType);
            // Style 2 shows the camp sprite named by the prefix plus CampTypeToIndex; for
            // RankTypeGhosts that is the prefix followed by 3. Style 3 shows only the fight-power
            // icon.
            switch (style)
            {
                case 2: //仙界榜
                    campIcon.gameObject.SetActive(true);
                    fightPowerIcon.gameObject.SetActive(false);
                    campIcon.spriteName = UIAtlasFixedPrefix.CommonIconCamp + RankSystemHelper.CampTypeToIndex(rankType);
                    break;
                case 3: //战力
                    campIcon.gameObject.SetActive(false);
                    fightPowerIcon.gameObject.SetActive(true);
                    break;
                default: //战力和阵营都不显示
                    campIcon.gameObject.SetActive(false);
                    fightPowerIcon.gameObject.SetActive(false);
                    break;
            }
            rankInfo = RankManager.GetRankList<RankInfo>((RankType)rankType);
            rankTypeLabel.text = RankSystemHelper.TypeToName(rankType);
            // SetNull runs before the data check, so a missing or empty list shows only the None
            // label and not the previous entry.
            SetNull();
            if (rankInfo == null || rankInfo.list == null || rankInfo.list.Count == 0)
            {
                return;
            }
            username.gameObject.SetActive(true);
            score.gameObject.SetActive(true);
            headIcon.gameObject.SetActive(true);
            none.gameObject.SetActive(false);
            // Only the first entry of the list is previewed.
            RankInfo info = rankInfo.list[0];
            username.text = info.name;
            score.text = RankSystemHelper.SetCampColor(info.score.ToString(), rankType);           
            headIcon.Init(info.headImgId, info.headBorder, info.headPath);
            // The red point is only added once the list has data.
            AddRedPoint(redPoint, 10054, rankType);
        }

        private void RankManager_OnRankListBack(RankType rankType)
        {
            // OnRankListBack fires for every type, so only this cell's own type triggers a redraw.
            if ((uint)rankType == this.rankType)
                RefreshUI();
        }

        private void OnClick(UnityEngine.GameObject go)
        {
            // tips is left false, so a click on a blocked or empty ranking does nothing and shows
            // no float tip.
            if (RankSystemHelper.CheckRankType(this.rankType))
            {
                UIManager.ShowModule("RankSystemRankSubPanel", new object[] { rankType, data });
            }
        }

        NotifyRoundTip red;
        private void AddRedPoint(UnityEngine.GameObject go, int type, uint rankType)
        {
            Dalnoro.App.Notify.NotifyInfo info = new Dalnoro.App.Notify.NotifyInfo();
            info.attachObject = go;
            info.type = type;
            // The first call shows a NotifyRoundTip widget keyed by the type followed by the
            // GameObject instance id; for example, 10054 and -1234 give the key 10054-1234. It
            // then caches the component found on the clone under go, and later calls re-init that
            // cached component. If the clone is not found, red stays null and the next call shows
            // the widget again.
            if (red == null)
            {
                UIManager.ShowWidget("NotifyRoundTip", type + gameObject.GetInstanceID().ToString(), new object[] { rankType, info });
                UnityEngine.Transform trans = go.transform.Find("NotifyRoundTip(Clone)");
                if (trans != null)
                {
                    red = trans.GetComponent<NotifyRoundTip>();
                }
            }
            else
            {
                red.Init(new object[] { rankType, info });
            }
        }

        private void SetNull()
        {
            // Undoes the show step of RefreshUI: hides the name, score and head icon and shows the
            // None label.
            username.gameObject.SetActive(false);
            score.gameObject.SetActive(false);
            headIcon.gameObject.SetActive(false);
            none.gameObject.SetActive(true);
        }
    }
}
