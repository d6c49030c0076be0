/*
 * A panel that hosts a GuildDuplicateBossAward hotfix item on its AwardShow child. Awake creates
 * the item and gives it the award row prefab from PrefabMount. Init forwards the guild boss
 * definition to that item.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossAwardPanel : IGameHotFixPanelInterface
    {
        GuildDuplicateBossAward _bossAward;
        PrefabMount _prefabMount;
        GuildBossDefinition _def;

        public override void Awake()
        {
            // Clicks on the mask do not close this panel.
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            HotfixItem hotfixItem = this.transform.Find("AwardShow").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(GuildDuplicateBossAward).Name);
            // An as-cast gives null if the created panel is not a GuildDuplicateBossAward, and the
            // next line would then throw.
            _bossAward = hotfixItem.panel as GuildDuplicateBossAward;
            _bossAward.GuildHuntAwardItem = _prefabMount.GetGameObject("GuildHuntAwardItem");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // An argument that is not a GuildBossDefinition becomes null and is still forwarded.
            _def = obj as GuildBossDefinition;
            _bossAward.Init(_def);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        /** Raises the destory event.*/
        public override void OnDestory()
        {
        }

        /** Raises the disable event.*/
        public override void OnDisable()
        {

        }

        /** Raises the enable event.*/
        public override void OnEnable()
        {

        }

        /** Start this instance.*/
        public override void Start()
        {
        }
    }
}
