/*
 * Shows a ranking list with a separate row for the current player. Awake loads the BaseRankItem
 * prefab from the PrefabMount, places one copy under MyRank/Container as the player's own row, and
 * adds a RankScrollView to the Scroll View that uses the same prefab for its rows. Init expects an
 * object array holding a RankInfoList at index 0 and a title string at index 1. It fills the
 * scroll list and toggles the empty tip. It then builds the player's own RankInfo from the list's
 * rank and score plus the UserManager profile.
 */
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.Defined;
    using Dalnoro.App.Rank;
    using Dalnoro.App.User;
    using Dalnoro.App.Utils;
    using Dalnoro.Mount;
    using Dalnoro.App.UI;
    using Qingame;

    public class ActivitySmallGameRankPanel : IGameHotFixPanelInterface
    {
        private UILabel _title;
        private GameObject _itemPrefab;
        private BaseRankItem _selfRankItem;
        private RankScrollView _rankScrollView;
        private GameObject _noneTipObj;
        private RankInfoList<RankInfo> _rankInfoList;

        public override void Awake()
        {
            PrefabMount pm = transform.GetComponent<PrefabMount>();
            //这个必须设置 不然item的Awake无法被调用
            _itemPrefab = pm.GetGameObject("BaseRankItem");
            _title = transform.Find("Title/TitleLabel").GetComponent<UILabel>();

            GameObject objItem = NGUITools.AddChild(transform.Find("MyRank/Container").gameObject, _itemPrefab);
            _selfRankItem = objItem.GetComponent<BaseRankItem>();

            // 滑动列表
            UIScrollView scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _rankScrollView = scrollView.gameObject.AddComponent<RankScrollView>();
            _rankScrollView.ConfigScrollView(_itemPrefab, ArrangeDirection.VERTICAL, 500, 94, 0, 1, false);
            _noneTipObj = transform.Find("NoneTip").gameObject;
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void Init(System.Object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            // obj must be an object array with at least two entries; anything else leaves args
            // null and the indexing throws.
            _rankInfoList = args[0] as RankInfoList<RankInfo>;
            if (_rankInfoList != null)
            {
                _rankScrollView.Init(_rankInfoList.list);
                // The empty tip shows when the list is null or has no entries.
                _noneTipObj.SetActive(_rankInfoList.list == null || !(_rankInfoList.list.Count > 0));
                //自己的排行信息
                RankInfo _selfRank = new RankInfo();
                _selfRank.rank = _rankInfoList.rank;
                _selfRank.score = _rankInfoList.score;
                _selfRank.name = UserManager.nickname;
                _selfRank.headPath = UserManager.headPath;
                _selfRank.headImgId = UserManager.HeadImgId;
                _selfRank.headBorder = UserManager.HeadBorderId;
                // The own row's Init is reached by name through ClassPrivateTool rather than by a
                // direct call.
                ClassPrivateTool.CallPublicMethod(_selfRankItem, typeof(BaseRankItem), "Init", _selfRank);
            }
            // The title is set even when the rank list is null; args[1] must be a string or null,
            // or the cast throws.
            this._title.text = (string) args[1];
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

    }
}
