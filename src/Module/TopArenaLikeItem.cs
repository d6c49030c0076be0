/*
 * Shows the like count and like buttons for one champion entry and sends a like request when
 * tapped. RefreshUI picks the visible button from the handler's liked flag and
 * TopArenaUtil.GetMatchState on the entry's time: state 3 shows the finished button, states 1 and
 * 2 the normal one. Taps on the like root or the animation object both go to OnClickLikeBtn, and
 * the handler's OnLikeSuccess event, subscribed only while enabled, switches the matching entry to
 * its animation.
 */
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaLikeItem : IGameHotFixItemInterface
    {
        private GameObject likeRoot;
        private GameObject likedBtn;
        private GameObject normalLikeBtn;
        private GameObject finishedLikeBtn;
        private GameObject anim;
        private UILabel likeNumLabel;

        TopArenaChampionInfo Info;
        private BoxCollider collider;
        /// <summary>
        /// Write-only switch for taps on the like root; it turns the BoxCollider found in Awake on
        /// or off and does nothing when the Like object has none.
        /// </summary>
        public bool enableClick
        {
            set
            {
                if(collider != null)
                {
                    collider.enabled = value;
                }
            }
        }
        public override void Awake()
        {
            likeRoot = transform.Find("Like").gameObject;
            collider = likeRoot.GetComponent<BoxCollider>();
            normalLikeBtn = likeRoot.transform.Find("Normal").gameObject;
            likedBtn = likeRoot.transform.Find("Liked").gameObject;
            finishedLikeBtn = likeRoot.transform.Find("FinishedNormal").gameObject;

            anim = transform.Find("Anim").gameObject;
            // The animation starts hidden; OnLikeSuccess is what shows it.
            anim.SetActive(false);
            likeNumLabel = transform.Find("LikeNumLabel").GetComponent<UILabel>();
        }

        public void Init(TopArenaChampionInfo info)
        {
            this.gameObject.SetActive(false);
        }

        private void RefreshUI()
        {
            // Without an entry nothing is shown and the object's active state stays as it was.
            if (Info == null) return;
            this.gameObject.SetActive(true);
            bool isLiked = HotfixArenaManager.topArenaHandler.IsLiked(Info.idx);

            likeRoot.SetActive(true);
            likeNumLabel.text = Info.Likes.ToString();
            int topState = TopArenaUtil.GetMatchState(Info.Time);
            // The liked marker follows IsLiked in every state; for a state other than 1, 2 or 3
            // the normal and finished buttons keep whatever state they had.
            likedBtn.SetActive(isLiked);
            //结束之后
            if (topState == 3) {
                normalLikeBtn.SetActive(false);
                finishedLikeBtn.SetActive(!isLiked);
            }
            else if(topState == 1 || topState == 2) {
                finishedLikeBtn.SetActive(false);
                normalLikeBtn.SetActive(!isLiked);
            }
        }

        private void SetDefault()
        {
            this.gameObject.SetActive(false);
            anim.SetActive(false);
        }

        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            UIEventListener.Get(likeRoot).onClick -= OnClickLikeBtn;
            UIEventListener.Get(anim).onClick -= OnClickLikeBtn;
            HotfixArenaManager.topArenaHandler.OnLikeSuccess -= OnLikeSuccess;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(likeRoot).onClick += OnClickLikeBtn;
            UIEventListener.Get(anim).onClick += OnClickLikeBtn;
            HotfixArenaManager.topArenaHandler.OnLikeSuccess += OnLikeSuccess;
        }
        public override void Start()
        {
        }

        private void OnClickLikeBtn(GameObject go)
        {
            // State 3 only shows a tip; in states 1 and 2 a like the handler already reports is
            // refused locally, so no request goes out for it; other states do nothing.
            int topState = TopArenaUtil.GetMatchState(Info.Time);
            if (topState == 3) {
                UIManager.ShowFloatTips(LangDefined.GetText("比赛已结束"), 1f);
                return;
            }
            if (topState == 1 ||topState==2) {
                if (HotfixArenaManager.topArenaHandler.IsLiked(Info.idx)) {
                    UIManager.ShowFloatTips(LangDefined.GetText("不能重复点赞"), 1f);
                }
                else {
                    HotfixArenaManager.topArenaHandler.ReqLike(Info.idx);
                }
            }
        }
        
        private void OnLikeSuccess(int idx)
        {
            // Every item receives the broadcast, so the idx check limits the change to the liked
            // entry; hiding the like root stops further taps on it.
            if (Info != null && Info.idx == idx) {
                anim.SetActive(true);
                likeRoot.SetActive(false);
                likeNumLabel.text = Info.Likes.ToString();
            }
        }
    }
}
