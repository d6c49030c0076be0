/*
 * Fills one ranking row with a player's name, score and rank. Awake looks up the child widgets, so
 * Init must run after it, and the rank display itself is left to the RankGroup component added
 * here.
 */
using UnityEngine;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class SnowRankinglistItem : IGameHotFixItemInterface
    {
        private RankGroup _rankGroup;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;

        /// <summary>
        /// Kept after Init, though only the three values it fills in are read.
        /// </summary>
        private RankInfo _info;

        public override void Awake()
        {
            _rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
        }

        public void Init(RankInfo info)
        {
            _info = info;
            _nameLabel.text = _info.name;
            _scoreLabel.text = _info.score.ToString();
            _rankGroup.Init(_info.rank);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }
        public override void Start()
        {
        }
    }
}
