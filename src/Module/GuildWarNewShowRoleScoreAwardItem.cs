/*
 * Acts as the row view for the recycling role-score reward list built by
 * GuildWarNewRoleRankAwardSubPanel. The loop view passes each row a HotfixCurrencyLoopBaseInfo
 * whose "info" entry holds a role rank award definition. Init only stores that definition, and
 * RefreshUI draws the rank range and award icons from it.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewShowRoleScoreAwardItem : IGameHotFixLoopItemInterface
    {
        
        public RankGroup _uiRankGroup;
        private AwardIconList _icon;
        private GuildWarRoleRankAwardDefintion _def;

        /// <summary>
        /// Exposes the hosted gameObject's transform so Awake can find child nodes.
        /// </summary>
        public Transform transform { get { return gameObject.transform; } }
        public override void Awake()
        {
            _icon = (transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(AwardIconList).Name).panel as AwardIconList).InitWithGridName("Icon");
            _uiRankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
        }

        public override void Init(object obj)
        {

            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            // Reads the entry the sub-panel stored under "info"; a value of another type yields
            // null, and RefreshUI then draws nothing.
            _def = info.hotfixExtendedDict["info"] as GuildWarRoleRankAwardDefintion;
        }

        public override void RefreshUI()
        {
            // Nothing is drawn until both Awake and Init have run.
            if (_uiRankGroup != null && _def != null)
            {
                _uiRankGroup.InitTwo(_def.start, _def.end);
                _icon.Init(_def.awards);
            }
        }

        public override void Start()
        { }

        public override void OnDestory()
        { }

        public override void OnDisable()
        { }

        public override void OnEnable()
        { }

        public override void OnItemSelected(bool flag)
        { }

        public override void PlayStartTween(float delay, float time)
        { }

    }
}
