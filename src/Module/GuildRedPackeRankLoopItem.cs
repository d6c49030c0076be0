/*
 * Lets the looping scroll view reuse a GuildRedPackeRankItem for each row. Init stores the
 * GuildRedPackeRankInfo held under the "info" key of the row's hotfixExtendedDict, the key
 * GuildRedPackeRankGroup fills. RefreshUI then pushes that info into the inner item, so Init must
 * come first.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPackeRankLoopItem : IGameHotFixLoopItemInterface
    {
        private GuildRedPackeRankItem item;
        private GuildRedPackeRankInfo _info;

        public override void Awake()
        {
            // The child named item hosts the inner row view.
            HotfixItem hotfixItem = gameObject.transform.Find("item").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(GuildRedPackeRankItem).Name);
            item = hotfixItem.panel as GuildRedPackeRankItem;
        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _info = baseInfo.hotfixExtendedDict["info"] as GuildRedPackeRankInfo;
        }

        public override void RefreshUI()
        {
            item.Init(_info);
        }
        public override void OnDestory()
        {
        }

        public override void Start()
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
    }
}
