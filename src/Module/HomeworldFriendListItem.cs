/*
 * One row of the friend list: it shows a friend's name, house like count and head icon, and its
 * visit button requests that friend's homeworld.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Friends;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HomeworldFriendListItem : IGameHotFixLoopItemInterface
    {
        public PlayerHeadIcon headIcon;
        public GameObject vistBtn;
        public UILabel nickNameLabel;
        public UILabel likeLabel;

        public Transform transform { get { return this.gameObject.transform; } }
        public MyFriendInfo info;

        public override void Awake()
        {
            headIcon = transform.Find("headIcon").AddUIComponent<PlayerHeadIcon>();
            vistBtn = transform.Find("visitBtn").gameObject;
            nickNameLabel = transform.Find("_nickNameLabel").GetComponent<UILabel>();
            likeLabel = transform.Find("_likeLabel").GetComponent<UILabel>();
        }
        /// <summary>
        /// Expects a HotfixCurrencyLoopBaseInfo whose "info" entry holds a MyFriendInfo, as built
        /// by HomeworldFriendGroup.RefreshFriendList.
        /// </summary>
        public override void Init(object obj)
        {
            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            info = baseInfo.hotfixExtendedDict["info"] as MyFriendInfo;
            RefreshUI();
        }
        public override void RefreshUI()
        {

            nickNameLabel.text = info.name;
            likeLabel.text = HotMyFriendInfo.GetHouseLike(info).ToString();
            // The head icon gets the friend's image id, border id and path, plus a fixed 1.
            headIcon.Init(info.headImgId, info.headBorderId, info.headPath, 1);
        }

        #region 生命周期
        public override void OnDestory()
        {
        }
        /// <summary>
        /// The handler is removed on disable and added on enable, so a recycled row holds one
        /// subscription.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(vistBtn).onClick -= OnClickVisitBtn;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(vistBtn).onClick += OnClickVisitBtn;
        }
        #endregion

        public override void OnItemSelected(bool flag)
        {
        }
        public override void PlayStartTween(float delay, float time)
        {
        }
        public override void Start()
        {
        }

        #region 打开主人家
        /// <summary>
        /// When HasCanBuy reports unbought items for the current homeworld, a confirmation alert is
        /// shown first and the request is sent only from its callback. Otherwise the friend's
        /// homeworld is requested at once by userId.
        /// </summary>
        void OnClickVisitBtn(GameObject go)
        {
            if(HomeworldPlayerInfoGroup.HasCanBuy(HomeworldPlayerInfoGroup.lastCurInfo))
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("神秘商店有未购买的商品，切换后商店将消失，是否确定？"), (q) => {
                    HomeworldFarmManager.ReqOtherInfo(info.userId);
                });
            }
            else
                HomeworldFarmManager.ReqOtherInfo(info.userId);
        }
        #endregion
    }
}
