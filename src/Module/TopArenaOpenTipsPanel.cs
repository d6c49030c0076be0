/*
 * Panel whose only work is in Init, which calls HotfixPlayerPrefsUtil.SetTopArenaOpenTips each
 * time it is initialised, resumed or not; every other lifecycle hook is empty.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class TopArenaOpenTipsPanel : IGameHotFixPanelInterface
    {
        public override void Awake()
        {
            
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            HotfixPlayerPrefsUtil.SetTopArenaOpenTips();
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
