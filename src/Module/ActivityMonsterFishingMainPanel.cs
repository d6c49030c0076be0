/*
 * Wraps a general activity panel: Awake sets maskClickClose to false and attaches a
 * HotfixActivityUsualPanel to the "ActivityMonsterFishingPanel" child. Init passes its argument on
 * as an ActivityInfo, which is null for any other type. The remaining lifecycle methods are empty.
 */
using Dalnoro.Hotfix;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ActivityMonsterFishingMainPanel : IGameHotFixPanelInterface
    {
        public HotfixActivityUsualPanel hotfixPanel;

        public override void Awake()
        {
            maskClickClose = false;
            hotfixPanel = transform.Find("ActivityMonsterFishingPanel").AddComponent<HotfixActivityUsualPanel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            hotfixPanel.Init(obj as ActivityInfo);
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
