/*
 * Wraps a single child panel: Awake binds the StatusPanel object to the GuildWarNewStatusSubPanel
 * hotfix type, and each Init simply asks that sub-panel to initialise itself.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewStatusPanel : IGameHotFixPanelInterface
    {
        private GuildWarNewStatusSubPanel _statusPanel;
        public override void Awake()
        {
            _statusPanel = transform.Find("StatusPanel").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewStatusSubPanel).Name).panel as GuildWarNewStatusSubPanel;
        }


        public override void Init(object obj = null, bool isResume = false)
        {
            // No data is passed on, so the sub-panel has to load its own state every time this
            // panel is initialised.
            _statusPanel.Init();
        }

        public override void OnClose(GameObject button = null)
        {
            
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
