/*
 * Loop-scroll row showing a rank range and the hourly score rate for one score-speed definition,
 * taken from the "info" entry of the loop info. Its transform property returns the row object's
 * transform, which Awake uses to find the score label and to attach the rank group.
 */
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.ThroneNew;
using System;

namespace Dalnoro.Module
{
    public class ThroneSingleRankDetailItem : IGameHotFixLoopItemInterface
    {
        RankGroup rankGroup;
        UILabel _scoreLabel;

        UnityEngine.Transform transform
        {
            get { return gameObject.transform; }
        }


        public override void Awake()
        {
            _scoreLabel = transform.Find("scoreLabel").GetComponent<UILabel>();
            rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo loopInfo = obj as HotfixCurrencyLoopBaseInfo;
            uint id = loopInfo.uid;
            ThroneScoreSpeedDefintion def = loopInfo.hotfixExtendedDict["info"] as ThroneScoreSpeedDefintion;
            if(def != null)
            {
                rankGroup.InitTwo(def.minRank, def.maxRank);

                // The day index runs from fight start to the handler's init time. Thirty hours
                // apart gives matchDay 2 and giveDay 1, so scoreDayRate[1] is used. Days past the
                // end of the array reuse its last rate.
                int matchDay = (int)Math.Floor((ThroneNewManager.curHandler._initTime - ThroneNewManager.curHandler._fightStartTime).TotalDays) + 1;
                int giveDay = matchDay - 1;
                float rate = 1;
                if (def.scoreDayRate.Length > giveDay)
                {
                    rate = def.scoreDayRate[giveDay];
                }
                else
                {
                    rate = def.scoreDayRate[def.scoreDayRate.Length - 1];
                }
                // The rate is scoreSpeed times the day rate times 60, rounded to a whole number.
                // For example, speed 2.5 and rate 1.2 give 180.
                _scoreLabel.text = $"{((def.scoreSpeed * rate) * 60).ToString("#0")}/小时";
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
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
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
