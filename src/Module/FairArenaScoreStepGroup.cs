/*
 * Shows the player's progress toward the next fair-arena level, a countdown to the season end
 * time, and the first entry of the fair-arena rank list. Init computes all three and registers a
 * once-per-second tick that redraws the countdown, and OnScorePush simply runs Init again. Rank
 * data is drawn at once when RankManager already holds it; otherwise it is requested and drawn
 * when OnRankListBack reports the fair-arena list. OnDisable removes the tick along with the
 * events, so the countdown only runs again after another Init call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using MelderaInvokeSystem = Qingame.Utils.Tick;

namespace Dalnoro.Module 
{
    public class FairArenaScoreStepGroup : IGameHotFixItemInterface
    {
        private UILabel _stepLabel;
        private UILabel _desLabel;
        private UIProgressBar _bar;
        private UILabel _newLabel;
        private UILabel _nextLabel;
        private UILabel _newNameLabel;
        private UILabel _timeLabel;
        private GameObject _rankButton;
        private GameObject _rank;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private PlayerHeadIcon _player;
        private Transform _titleShow;
        private Transform _honorShow;
  
        public override void Awake()
        {
           _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
           _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
           _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
           _newLabel = transform.Find("NewLabel").GetComponent<UILabel>();
           _nextLabel = transform.Find("NextLabel").GetComponent<UILabel>();
           _newNameLabel = transform.Find("NewNameLabel").GetComponent<UILabel>();
           _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
           _rankButton = transform.Find("RankButton").gameObject;
           _rank = transform.Find("Rank").gameObject;
            
           _nameLabel = _rank.transform.Find("NameLabel").GetComponent<UILabel>();
           _scoreLabel = _rank.transform.Find("ScoreLabel").GetComponent<UILabel>();
           _player = AssetManager.AddUIComponent<PlayerHeadIcon>(_rank.transform.Find("Icon").gameObject);
            _titleShow = _rank.transform.Find("TitleShowExtend");
            _honorShow = _rank.transform.Find("HonorShowExtend");
        }

        public void Init()
        {
            RefreshTime();
            // Removing before adding keeps repeated Init calls, such as those from OnScorePush,
            // from registering the tick more than once.
            MelderaInvokeSystem.RemoveSecondsInvoke(SecondsInvoke);
            MelderaInvokeSystem.AddSecondsInvoke(SecondsInvoke);
            var def = FairArenaManager.levelDef;
            if (def != null)
            {
                FairArenaScoreRatioDefinition preDef = null;
                List<FairArenaScoreRatioDefinition> defList = FairArenaDefined.GetInstance().scoreList;
                // The next level is the scoreList entry whose rankId is one less than the current
                // level's; if none matches, the player is already at the top level.
                for (int i = 0; i < defList.Count; i++)
                {
                    var scoreDef = defList[i];
                    if (scoreDef.rankId == def.rankId - 1)
                    {
                        preDef = scoreDef;
                        break;
                    }
                }

                _newNameLabel.text = def.describe;
                if (preDef != null)
                {
                    _newLabel.gameObject.SetActive(true);
                    _nextLabel.gameObject.SetActive(true);
                    // Once the score reaches the next level's start and that level has a rank
                    // requirement, progress is shown as ranks to climb: rank 30 against a required
                    // 10 shows 20 with the bar hidden.
                    if (FairArenaManager.score >= preDef.start && preDef.rankMin != 0)
                    {
                        if (def.rankMin == 0)
                            _newLabel.text = LangDefined.GetText("排名:无要求");
                        else
                            _newLabel.text = string.Format(LangDefined.GetText("排名:{0}"), def.rankMin);
                       
                        // In rank mode the current level's side reads as no requirement when its
                        // rankMin is 0.
                        _nextLabel.text = string.Format(LangDefined.GetText("排名:{0}"), preDef.rankMin);
                        _desLabel.text = LangDefined.GetText("距离下一段位还需上升排名:");
                        _stepLabel.text = (FairArenaManager.rank - preDef.rankMin).ToString();
                        _bar.gameObject.SetActive(false);
                    }
                    else
                    {
                        _newLabel.text = string.Format(LangDefined.GetText("积分:{0}"), def.start);
                        _nextLabel.text = string.Format(LangDefined.GetText("积分:{0}"), preDef.start);
                        _desLabel.text = LangDefined.GetText("距离下一段位还差积分:");
                        // In score mode the step is the score still missing and the bar is the
                        // fraction of the gap covered, e.g. starts 1000 and 1500 with score 1200
                        // show 300 left and a bar at 0.4.
                        _stepLabel.text = (preDef.start - FairArenaManager.score).ToString();
                        _bar.gameObject.SetActive(true);
                        _bar.value = (FairArenaManager.score - def.start) * 1.0f / (preDef.start - def.start);
                    }
                }
                else
                {
                    _newLabel.gameObject.SetActive(false);
                    _nextLabel.gameObject.SetActive(false);
                    _bar.gameObject.SetActive(false);
                    _desLabel.text = LangDefined.GetText("已到达最高段位");
                    _stepLabel.text = string.Empty;
                }
            }

            // Cached rank data is drawn immediately; otherwise the block stays hidden until
            // OnRankListBack delivers the list.
            if (RankManager.HasRankListData(RankType.FairArena))
                RefreshRank();
            else
            {
                _rank.SetActive(false);
                RankManager.RequestRankList(RankType.FairArena);
            }
        }

        void OnRankListBack(Enums.RankType type)
        {
            if (type == Enums.RankType.FairArena)
                RefreshRank();
        }

        void RefreshRank()
        {
            // Only the first entry of the list is shown; an empty or missing list hides the whole
            // block.
            var rankList = RankManager.GetRankList<RankInfo>(Enums.RankType.FairArena);
            if (rankList != null && rankList.list.Count > 0)
            {
                _rank.SetActive(true);
                var role = rankList.list[0];
                _nameLabel.text = role.name;
                _scoreLabel.text = role.score.ToString();
                _player.Init(role.headImgId, role.headBorder, role.headPath);
                
                string title;
                // Title and honor ids come as strings from the entry's passHotData and are
                // converted to numbers before being drawn.
                role.passHotData.TryGetValue("TitleId", out title);
                UIUtil.AddTitle(_titleShow, title.ToUInt32(), false, (byte)HotfixTitleInfoType.Share, 1);

                string honor;
                role.passHotData.TryGetValue("HonorId", out honor);
                HotfixUIUtil.AddHonor(_honorShow, honor.ToUInt32(), false, 2, 1);
            }
            else
                _rank.SetActive(false);
        }

        void SecondsInvoke()
        {
            RefreshTime();
        }

        void RefreshTime()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            var span = FairArenaManager.endTime - now;
            var seconds = (long) span.TotalSeconds;
            // The countdown shows 0 after the end time has passed or when the arena is not open.
            if (seconds < 0 || !FairArenaManager.IsOpenTime(false))
                seconds = 0;
            // Spans of a day or more are split into days plus the rest, e.g. 90061 seconds shows 1
            // day followed by 3661 seconds in the time format.
            if (seconds >= 86400L)
            {
                int days = (int) (seconds/86400L);
                long rSeconds = seconds%86400L;
                _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}"), days, TimeUtil.Format((uint)rSeconds, true, true));
            }
            else
                _timeLabel.text = TimeUtil.Format((uint)seconds, true, true);
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes the score, rank and click handlers added in OnEnable and also stops the
        /// per-second tick that Init registered.
        /// </summary>
        public override void OnDisable()
        {
            FairArenaManager.OnScorePush -= OnScorePush;
            MelderaInvokeSystem.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_rankButton).onClick -= OnRankClick;
            RankManager.OnRankListBack -= OnRankListBack;
        }

        public override void OnEnable()
        {
            FairArenaManager.OnScorePush += OnScorePush;
            UIEventListener.Get(_rankButton).onClick += OnRankClick;
            RankManager.OnRankListBack += OnRankListBack;
        }

        void OnRankClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.FairArenaRankPanel);
        }

        void OnScorePush()
        {
            Init();
        }
        
        public override void Start()
        {
        }
    }
}
