/*
 * Shows the player's attack score and the prize tiers on either side of it. On each fight status
 * event, RefreshUI reads myFightStatus and finds the current tier by score and the next tier by
 * index, or the minimum tier if no tier has been reached yet. The first award of each tier goes in
 * one icon list and the remaining awards in another, and a bar shows progress from the current
 * tier's start score to the next tier's. At the top tier the bar is full and the next-tier views
 * are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewScoreSubPanel : IGameHotFixItemInterface
    {
        UILabel _scoreLabel;
        AwardIconList _currentIcon;
        AwardIconList _otherIcon;

        AwardIconList _currentIcon2;
        AwardIconList _otherIcon2;

        UIProgressBar _progressBar;
        UILabel _progressLabel;
        UILabel _nextLabel;

        public override void Awake()
        {
            _scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
            // Four award lists are added as HotfixItems on this same transform, and each one is
            // bound to a different child grid by name.
            _currentIcon = transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList;
            _currentIcon.InitWithGridName("CurrentIcon");
            _otherIcon = transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList;
            _otherIcon.InitWithGridName("OtherIcon");

            _currentIcon2 = transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList;
            _currentIcon2.InitWithGridName("CurrentIcon2");
            _otherIcon2 = transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList;
            _otherIcon2.InitWithGridName("OtherIcon2");

            _progressBar = transform.Find("ProgressBar").GetComponent<UIProgressBar>();
            _progressLabel = transform.Find("ProgressLabel").GetComponent<UILabel>();
            _nextLabel = transform.Find("HurtLabel").GetComponent<UILabel>();
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            GuildWarNewManager.OnFightStatus -= OnFightStatus;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnFightStatus += OnFightStatus;
        }

        private void OnFightStatus()
        {
            RefreshUI();
        }

        public override void Start()
        {}

        public void Init()
        {
            
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshUI()
        {
            // Nothing is redrawn until a fight status exists; until then the views keep their
            // earlier contents.
            if (GuildWarNewManager.myFightStatus == null)
            {
                return;
            }

            uint currentScore = GuildWarNewManager.myFightStatus.attackScore;
            GuildWarScorePrizeDefiniton currentDef = GuildWarScorePrizeDefined.GetInstance().GetDefinitonByScore(currentScore);
            GuildWarScorePrizeDefiniton nextDef = null;
            if (currentDef != null)
            {
                // The top tier is detected by comparing its index with maxDef's index.
                if (currentDef.index == GuildWarScorePrizeDefined.GetInstance().maxDef.index)
                {
                    //已经是满级了
                    nextDef = null;
                }
                else
                {
                    // The next tier is looked up by index, so a current index of 2 leads to tier
                    // 3.
                    nextDef = GuildWarScorePrizeDefined.GetInstance().GetDefinitonByIndex(currentDef.index + 1);
                }
            }
            else
            {
                // Below the first tier, the target is minDef and progress is measured from 0.
                nextDef = GuildWarScorePrizeDefined.GetInstance().minDef;
            }

            _scoreLabel.text = currentScore.ToString();
            if (currentDef == null)
            {
                _currentIcon.gameObject.SetActive(false);
                _currentIcon2.gameObject.SetActive(false);
            }
            else
            {
                _currentIcon.gameObject.SetActive(true);
                _currentIcon2.gameObject.SetActive(true);
                List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
                // A tier's first award goes alone into the '2' list, and awards from index 1 to
                // the end go into the other list. For example, with 3 awards, award 0 goes to
                // _currentIcon2 and awards 1 and 2 go to _currentIcon.
                awards.Add(currentDef.awards[0]);
                _currentIcon2.Init(awards, 60);
                awards = currentDef.awards.GetRange(1, currentDef.awards.Count - 1);
                _currentIcon.Init(awards, 60);
            }

            if (nextDef == null)
            {
                //已经是满级了
                _nextLabel.gameObject.SetActive(false);
                _progressBar.value = 1;
                // At the top tier the label shows the tier's start score over itself, next to a
                // full bar.
                _progressLabel.text = currentDef.startScore + "/" + currentDef.startScore;
                _otherIcon.gameObject.SetActive(false);
                _otherIcon2.gameObject.SetActive(false);
            }
            else
            {
                _nextLabel.gameObject.SetActive(true);
                _otherIcon.gameObject.SetActive(true);
                List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
                // The next tier's awards are split the same way as the current tier's.
                awards.Add(nextDef.awards[0]);
                _otherIcon2.Init(awards, 60);
                awards = nextDef.awards.GetRange(1, nextDef.awards.Count - 1);
                _otherIcon.Init(awards, 60);

                uint start = 0;
                if (currentDef == null)
                {
                    start = 0;
                }
                else
                {
                    start = currentDef.startScore;
                }
                // Progress is counted within the tier. For example, if the current tier starts at
                // 100, the next at 300 and the score is 180, then sum is 200 and step is 80: the
                // bar reads 0.4, the label "80/200" and the remaining label 120.
                uint sum = nextDef.startScore - start;
                uint step = currentScore - start;
                _progressBar.value = (float)step / (float)sum;
                _progressLabel.text = step + "/" + sum;
                _nextLabel.text = (sum - step).ToString();
            }
        }
    }
}
