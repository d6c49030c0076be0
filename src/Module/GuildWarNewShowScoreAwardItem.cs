/*
 * Represents one score-prize tier row: a score-range label, the tier's award icons, and a marker
 * shown when the tier is the player's current one. Init stores the definition and the current
 * flag, then redraws. Start redraws too, so data supplied before the object starts still appears.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewShowScoreAwardItem : IGameHotFixItemInterface
    {
        private GuildWarScorePrizeDefiniton _def;
        private AwardIconList _icon;
        private UILabel _rankLabel;
        private GameObject _currentSprite;
        private bool _isCurrent;

        public override void Awake()
        {
            _icon = (transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList).InitWithGridName("Icon");
            _rankLabel = transform.Find("RankLabel").GetComponent<UILabel>();
            _currentSprite = transform.Find("CurrentSprite").gameObject;
        }

        public override void OnDestory()
        { }

        public override void OnDisable()
        { }

        public override void OnEnable()
        { }

        public override void Start()
        {
            RefreshUI();
        }

        public void Init(GuildWarScorePrizeDefiniton guildWarScorePrizeDefiniton, bool isCurrent)
        {
            _def = guildWarScorePrizeDefiniton;
            _isCurrent = isCurrent;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // Drawing is skipped until both a definition and the icon list exist.
            if (_def != null && _icon != null)
            {
                // Label format: a single score when both ends match (500 reads 500); the start
                // followed by -∞ when endScore equals 999999999; otherwise start-end, such as
                // 500-999.
                if (_def.startScore == _def.endScore)
                {
                    _rankLabel.text = _def.startScore.ToString();
                }
                else
                {
                    if (999999999 == _def.endScore)
                    {
                        _rankLabel.text = _def.startScore.ToString() + "-∞";
                    }
                    else
                    {
                        _rankLabel.text = _def.startScore.ToString() + "-" + _def.endScore.ToString();
                    }
                }

                // When GetCurrentLine returns 0, the tier's waitAwards list is shown instead of
                // awards, matching the alternate title chosen by the award panel.
                if (GuildWarNewManager.GetCurrentLine() == 0)
                {
                    _icon.Init(_def.waitAwards);
                }
                else
                {
                    _icon.Init(_def.awards);
                }
                _currentSprite.SetActive(_isCurrent);
            }
        }
    }
}
