/*
 * A panel that hosts a GuildDuplicateBossLog hotfix item on its LogShow child. Awake creates the
 * item and gives it the log row prefab from PrefabMount. Init forwards the guild boss definition
 * to that item.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossLogPanel : IGameHotFixPanelInterface
    {
        GuildDuplicateBossLog _bossLog;
        PrefabMount _prefabMount;
        GuildBossDefinition _def;

        public override void Awake()
        {
            // Clicks on the mask do not close this panel.
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            HotfixItem hotfixItem = this.transform.Find("LogShow").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(GuildDuplicateBossLog).Name);
            // An as-cast gives null if the created panel is not a GuildDuplicateBossLog, and the
            // next line would then throw.
            _bossLog = hotfixItem.panel as GuildDuplicateBossLog;
            _bossLog.GuildHuntLogItem = _prefabMount.GetGameObject("GuildHuntLogItem");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // An argument that is not a GuildBossDefinition becomes null and is still forwarded.
            _def = obj as GuildBossDefinition;
            _bossLog.Init(_def);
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
