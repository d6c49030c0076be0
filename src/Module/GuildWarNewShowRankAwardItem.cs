/*
 * Represents one row of the guild ranking reward list, showing a rank range through RankGroup and
 * the award icons for one final-rank prize definition. Data can arrive through Init before or
 * after Start, and both paths call RefreshUI, which draws only once the definition and components
 * exist.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewShowRankAwardItem : IGameHotFixItemInterface
    {
        private GuildWarFinalRankPrizeDefinition _def;
        private AwardIconList _icon;
        private RankGroup _rank;

        public override void Awake()
        {
            _icon = (transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList).InitWithGridName("Icon");
            _rank = transform.Find("RankGroup").AddComponent<RankGroup>();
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

        public void Init(GuildWarFinalRankPrizeDefinition guildWarFinalRankPrizeDefinition)
        {
            _def = guildWarFinalRankPrizeDefinition;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // Drawing waits until Awake has created the rank group and Init has supplied a
            // definition, whichever order they come in.
            if (_rank != null && _def != null)
            {
                _rank.InitTwo((uint)_def.start, (uint)_def.end);
                _icon.Init(_def.awards);
            }
        }
    }
}
