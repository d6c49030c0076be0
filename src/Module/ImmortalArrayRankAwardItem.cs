/*
 * Draws one reward tier row for the Immortal Array rank reward panel: a rank range through
 * RankGroup and the tier's rewards through AwardIconList2. All drawing happens in Init; RefreshUI
 * does nothing.
 */
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ImmortalArrayRankAwardItem : IGameHotFixLoopItemInterface
    {
        private RankGroup _rankGroup;
        private AwardIconList2 _awardIconList2;

        public override void Awake()
        {
            _rankGroup = this.gameObject.transform.Find("RankGroup").AddComponent<RankGroup>();

            _awardIconList2 = this.gameObject.transform.Find("Scroll View/AwardGrid").AddHotfixItemComponent<AwardIconList2>();
            _awardIconList2.InitWithGridName("Grid");

            UIUtil.UpdatePanelOrder(this.gameObject.transform.Find("Scroll View").GetComponent<UIPanel>(), 4);
        }

        public override void Init(object obj)
        {
            var info  = (obj as HotfixCurrencyLoopBaseInfo);
            // The "info" key and the ImmortalArrayAwardDefintion type match what
            // ImmortalArrayRankAwardPanel stores for its type 3 and type 4 tiers; any other
            // payload leaves def null.
            var def = info.hotfixExtendedDict["info"] as ImmortalArrayAwardDefintion;
            // Casting to uint keeps the value's bits, so only non-negative start and end ranks
            // come through as written.
            _rankGroup.InitTwo((uint)def.start,(uint)def.end);
            // rewardId, rewardTypes and rewardCount are parallel arrays and are passed whole.
            _awardIconList2.Init(def.rewardId,def.rewardTypes,def.rewardCount, false);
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
    }
}
