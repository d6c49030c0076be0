/*
 * Leaderboard screen for the pet gear ranking. Init builds the list from RankManager's cached data
 * if present, otherwise it sends a request, and OnRankListBack rebuilds when a PetGearRank list
 * arrives. CreatItemList sorts the entries, works out a display rank for ties and feeds them to a
 * vertical RankScrollView. SetOwnRankInfo then fills the player's own row from UserManager,
 * GearManager and the player's entry in the list.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App.Rank;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Qingame.Sproto;
using Dalnoro.App.Gear;
using Dalnoro.Hotfix;
using System;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class GearRankPanel : IGameHotFixPanelInterface
    {

        UIScrollView _scrollView;
        List<RankInfo> _infoList;
        GameObject _itemObject;
        private RankScrollView _rankScrollView;
        private PrefabMount _prefabMount;
        GameObject _noRankLabel;
        GameObject _ownRankGroup;
        private RankGroup _rankGroup;
        private UILabel _nameLabel;
        private UILabel _numLabel;
        private UILabel _powerLabel;
        private PlayerHeadIcon _icon;

        public override void Awake()
        {
            _infoList = new List<RankInfo>();
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            _itemObject = _prefabMount.GetGameObject("GearRankItem");
            _noRankLabel = this.transform.Find("NoRankLabel").gameObject;
            _ownRankGroup = this.transform.Find("OwnRankGroup").gameObject;
            _rankGroup = _ownRankGroup.transform.Find("RankGroup").AddComponent<RankGroup>();
            _nameLabel = _ownRankGroup.transform.Find("NameLabel").GetComponent<UILabel>();
            _numLabel = _ownRankGroup.transform.Find("NumLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(_ownRankGroup.transform.Find("Icon").gameObject);
            _icon.SetSize(60, 60);
            _powerLabel = _ownRankGroup.transform.Find("PowerLabel").GetComponent<UILabel>();
            _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            // The scroll view component is added at runtime and configured with the row prefab
            // taken from PrefabMount.
            _rankScrollView = _scrollView.gameObject.AddComponent<RankScrollView>();
            _rankScrollView.ConfigScrollView(_itemObject, ArrangeDirection.VERTICAL, 500f, 105f, 0f, 1, false);

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with OnEnable so a disabled panel no longer rebuilds on rank replies.
            RankManager.OnRankListBack -= OnRankListBack;
        }

        public override void OnEnable()
        {
            RankManager.OnRankListBack += OnRankListBack;
        }

        private void OnRankListBack(RankType obj)
        {
            // Replies for other rank types are ignored.
            if (RankType.PetGearRank == obj)
            {
                CreatItemList(RankType.PetGearRank);
            }
        }

        public override void Start()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // With cached data the list is built immediately; otherwise the build waits for
            // OnRankListBack after the request.
            if (RankManager.HasRankListData(RankType.PetGearRank))
            {
                CreatItemList(RankType.PetGearRank);
            }
            else
            {
                RankManager.RequestRankList(RankType.PetGearRank, true, true);
            }
        }

        private void CreatItemList(RankType type)
        {
            RankInfoList<RankInfo> rankinfoList = RankManager.GetRankList<RankInfo>(type);
            if (rankinfoList != null)
            {
                if (rankinfoList.list != null && rankinfoList.list.Count > 0)
                {
                    _noRankLabel.SetActive(false);
                    // The tie loop below depends on this order, since it only compares each score
                    // with the one before it.
                    rankinfoList.list.Sort(RankManager.SortRank);
                    _infoList = rankinfoList.list;
                    // Competition ranking: equal scores share a rank, and the next different score
                    // takes its position. Scores 100, 100, 90 give 1, 1, 3.
                    uint rank = 0;
                    long score = -1;
                    for (int i = 0; i < _infoList.Count; i++)
                    {
                        RankInfo p = _infoList[i];
                        if (score != p.score)
                        {
                            score = p.score;
                            if (rank == 0)
                            {
                                rank = 1;
                            }
                            else
                            {
                                rank = (uint)(i + 1);
                            }
                        }
                        // ShowRank is set only where the computed rank differs from the entry's
                        // own rank. It is removed otherwise, so a value left by an earlier pass
                        // over the same entries does not linger.
                        if (rank != p.rank)
                        {
                            p.passHotData["ShowRank"] = rank.ToString();
                        }
                        else
                        {
                            p.passHotData.Remove("ShowRank");
                        }
                    }
                    _rankScrollView.Init(_infoList);
                }
                else
                {
                    // A missing list and an empty one both clear the scroll view and show the
                    // no-rank label.
                    _rankScrollView.Init(null);
                    _noRankLabel.SetActive(true);
                }
            }
            else
            {
                _rankScrollView.Init(null);
                _noRankLabel.SetActive(true);
            }
            // Runs whatever the list state, so the own row is refreshed even when there is no
            // data.
            SetOwnRankInfo(rankinfoList);
        }
        private void SetOwnRankInfo(RankInfoList<RankInfo> ranklist)
        {
            // The own score comes from GearManager.maxScore, not from the leaderboard entry.
            _numLabel.text = GearManager.maxScore.ToString();
            _icon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, ((byte)OwnHeadCorner.DengJi));
            _icon.levelLabel = UserManager.level.ToString();
            _nameLabel.text = UserManager.nickname;
            ShowRank(ranklist);
        }

        /// <summary>
        /// A null list, a null entries list and a missing own entry all show the not-ranked text;
        /// only a match sets the rank and power labels.
        /// </summary>
        void ShowRank(RankInfoList<RankInfo> ranklist)
        {
            if (ranklist != null)
            {
                if (ranklist.list != null)
                {
                    //排行榜找到自己
                    RankInfo info = ranklist.list.Find(p => p.userId == UserManager.roleId);
                    if (info != null)
                    {
                        _rankGroup.Init(info.rank);
                        _powerLabel.text = info.fightPower.ToString();
                    }
                    else
                    {
                        _rankGroup.InitStr(LangDefined.GetText("未上榜"));
                    }
                }
                else
                {
                    _rankGroup.InitStr(LangDefined.GetText("未上榜"));
                }
            }
            else
            {
                _rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }
    }
}
