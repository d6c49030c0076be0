/*
 * Shows the win and lose prize sets with two GuildWarNewShowWinItem views. Awake attaches a hotfix
 * view to the WinItem and LoseItem children. Init fills them from the configured win and lose
 * prize lists, with the flag telling each view which outcome it shows. Init must follow Awake.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNeweWinLoseAwardSubPanel : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        GuildWarNewShowWinItem _winItem;

        GuildWarNewShowWinItem _loseItem;

        public override void Awake()
        {
            // Both children use the same view type; only the flag and the list passed in Init tell
            // them apart.
            _winItem = this.transform.Find("Grid/WinItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewShowWinItem).Name).panel as GuildWarNewShowWinItem;
            _loseItem = this.transform.Find("Grid/LoseItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewShowWinItem).Name).panel as GuildWarNewShowWinItem;
        }

        public void Init()
        {
            _winItem.Init(true, HotProjectDefined.guildWarWinPrizeList);
            _loseItem.Init(false, HotProjectDefined.guildWarLosePrizeList);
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
