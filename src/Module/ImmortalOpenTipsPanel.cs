using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    /// <summary>
    /// Opening this panel marks the tip as seen, so it is recorded even if the player closes the
    /// panel right away.
    /// </summary>
    public class ImmortalOpenTipsPanel : IGameHotFixPanelInterface
    {
        public override void Awake()
        {
            
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            HotfixPlayerPrefsUtil.SetImmortalaOpenTips();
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
