/*
 * Shows a ranking list built from hotfix loop items, with a separate row for the current player.
 * Each RankInfo is wrapped in a HotfixCurrencyLoopBaseInfo under the "rankInfo" key, which
 * ActivitySmallGameRankItem2.Init reads back. The player's own row is created on the first Init,
 * not in Awake. It is bound to ActivitySmallGameRankItem2 by type name and reused on later calls.
 * Its RankInfo combines the list's rank and score with the UserManager profile and the current
 * title id.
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
    using System.Collections.Generic;
    using Qingame;

    public class ActivitySmallGameRankPanel2 : IGameHotFixPanelInterface
    {
        private UILabel _title;
        private GameObject _itemPrefab;
        private ActivitySmallGameRankItem2 _selfRankItem;
        private HotfixCurrencyLoopScrollView _rankScrollView;
        private GameObject _noneTipObj;
        private RankInfoList<RankInfo> _rankInfoList;

        public override void Awake()
        {
            PrefabMount pm = transform.GetComponent<PrefabMount>();
            //这个必须设置 不然item的Awake无法被调用
            _itemPrefab = pm.GetGameObject("ActivitySmallGameRankItem2");

            _title = transform.Find("Title/TitleLabel").GetComponent<UILabel>();

            // 滑动列表
            UIScrollView scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _rankScrollView = scrollView.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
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
            // The own row is created only once; later Init calls reuse it, so repeated opening
            // never adds a second row under the container.
            if (_selfRankItem == null)
            {
                GameObject objItem = NGUITools.AddChild(transform.Find("MyRank/Container").gameObject, _itemPrefab);
                var item = objItem.GetComponent<HotfixCurrencyLoopBaseItem>();
                if (item == null)
                {
                    item = objItem.AddComponent<HotfixCurrencyLoopBaseItem>();
                }
                // The hotfix class is chosen by its name string, and item.panel holds the bound
                // instance; the as cast gives null if a different type was bound.
                item.InitWithHotfixName((typeof(ActivitySmallGameRankItem2)).Name);
                _selfRankItem = item.panel as ActivitySmallGameRankItem2;
            }

            object[] args = obj as object[];
            // Same input contract as the other ranking panel: an object array with the list at
            // index 0 and the title at index 1.
            _rankInfoList = args[0] as RankInfoList<Dalnoro.App.Rank.RankInfo>;
            if (_rankInfoList != null)
            {
                List<Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo> rankInfos = new List<Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo>();
                // The null check sits in the loop condition, so a null list simply yields an empty
                // rankInfos.
                for (int i = 0; _rankInfoList.list != null && i < _rankInfoList.list.Count; i++)
                {
                    var info = new Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                    // This key must match the one ActivitySmallGameRankItem2.Init looks up, or
                    // rows get no data.
                    info.hotfixExtendedDict["rankInfo"] = _rankInfoList.list[i];

                    rankInfos.Add(info);
                }
                _rankScrollView.Init(rankInfos, -1);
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
                // The title id is stored as a string under "TitleId".
                _selfRank.passHotData["TitleId"] = Dalnoro.App.User.HotfixUserManager.titleId.ToString();
                var selfRankInfo = new Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo();
                selfRankInfo.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                selfRankInfo.hotfixExtendedDict["rankInfo"] = _selfRank;
                // Init only stores the entry, so it has to come before RefreshUI on the next line.
                _selfRankItem.Init(selfRankInfo);
                _selfRankItem.RefreshUI();
            }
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
