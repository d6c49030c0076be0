/*
 * Shows the two camps' names and scores, with the own camp always on side 1. The progress bar
 * shows the own camp's share of the combined score. Two buttons open the score-rank and rank-award
 * panels.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ImmortalPileInfoGroup : IGameHotFixItemInterface
    {
        UIProgressBar bar;
        UILabel _score1Label;
        UILabel _camp1Label;
        UILabel _camp2Label;
        UILabel _score2Label;
        GameObject _rankBtn;
        GameObject _rankAwardBtn;
        void GenAwake()
        {
            _score1Label = this.transform.Find("_score1Label").GetComponent<UILabel>();
            _camp1Label = this.transform.Find("_camp1Label").GetComponent<UILabel>();
            _camp2Label = this.transform.Find("_camp2Label").GetComponent<UILabel>();
            _score2Label = this.transform.Find("_score2Label").GetComponent<UILabel>();
            _rankBtn = this.transform.Find("_rankBtn").gameObject;
            _rankAwardBtn = this.transform.Find("_rankAwardBtn").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
            bar = this.transform.Find("BarB").GetComponent<UIProgressBar>();
        }

        public void Refresh()
        {
            _camp1Label.text = ImmortalArrayManager.GetCampName(true);
            _camp2Label.text = ImmortalArrayManager.GetCampName(false);
            var data = ImmortalArrayManager.data;
            // score1 belongs to camp 1. When the own camp is not camp 1 the labels are swapped, so
            // side 1 still shows the own camp's score.
            if (ImmortalArrayManager.GetCamp(true) == 1)
            {
                _score1Label.text = data.score1.ToString();
                _score2Label.text = data.score2.ToString();
                // Both scores at zero would make the ratio 0/0, so the bar is set to the midpoint
                // instead.
                if (data.score1 == 0 && data.score2 == 0)
                {
                    bar.value = 0.5f;
                }
                else
                {
                    // The float cast keeps the fraction. For score1 30 and score2 10 the bar is
                    // 0.75 here, and 0.25 in the swapped branch.
                    bar.value = (float)data.score1 / (data.score1 + data.score2);
                }
            }
            else
            {
                _score2Label.text = data.score1.ToString();
                _score1Label.text = data.score2.ToString();
                if (data.score1 == 0 && data.score2 == 0)
                {
                    bar.value = 0.5f;
                }
                else
                {
                    bar.value = (float)data.score2 / (data.score1 + data.score2);
                }
            }
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Removes exactly the handlers OnEnable adds, so re-enabling never stacks duplicate click
        /// handlers.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(_rankAwardBtn).onClick -= OnClickRankAwardBtn;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(_rankAwardBtn).onClick += OnClickRankAwardBtn;
        }

        void OnClickRankAwardBtn(GameObject go)
        {
            UIManager.ShowModule(typeof(ImmortalArrayRankAwardPanel).Name);           
        }

        void OnClickRankBtn(GameObject go)
        {
            UIManager.ShowModule(typeof(ImmortalArrayScoreRankPanel).Name);
        }
    }
}
