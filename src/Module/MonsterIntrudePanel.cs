/*
 * Entry menu for the monster intrusion feature. Its two buttons open the unknown-space panel and
 * the chaos-space panel. Click handlers are added in OnEnable and removed in OnDisable so they do
 * not stack across enable cycles.
 */
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class MonsterIntrudePanel : IGameHotFixPanelInterface
    {
        #region MyRegion
        private GameObject _CloseBtn;

        private GameObject _unknowSpaceBtn;

        private GameObject _worldSpaceBtn;

        #endregion

        // 避免和Editor工具冲突
        void GenAwake()
        {
            _CloseBtn = transform.Find("_CloseBtn").gameObject;
            _unknowSpaceBtn = transform.Find("_unknowSpaceBtn").gameObject;
            _worldSpaceBtn = transform.Find("_worldSpaceBtn").gameObject;
        }
        #region override
        public override void Awake()
        {
            // maskClickClose is turned off before GenAwake looks up the buttons.
            maskClickClose = false;
            GenAwake();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_unknowSpaceBtn).onClick += OnClickMonsterBtn;
            UIEventListener.Get(_worldSpaceBtn).onClick += OnClickWorldMonsterBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_unknowSpaceBtn).onClick -= OnClickMonsterBtn;
            UIEventListener.Get(_worldSpaceBtn).onClick -= OnClickWorldMonsterBtn;
        }
        #endregion

        public void OnClickMonsterBtn(GameObject btn)
        {
            // The unknown-space button opens MonsterIntrudeUnkownSpacePanel with no argument.
            UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeUnkownSpacePanel);
        }

        public void OnClickWorldMonsterBtn(GameObject btn)
        {
            // The world-space button opens MonsterIntrudeChaosSpacePanel with no argument.
            UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeChaosSpacePanel);
        }
    }
}
