/*
 * One slot of the monster carousel driven by MonsterIntudeMonsterGroup. The group writes
 * DataIndex, dataUid and alpha here, and forwards display and selection calls to SubPanel.
 * SubPanel is the hotfix panel on the first child, cast to IShowData.
 */
using Qingame.Sproto;
using UnityEngine;

using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UI = Dalnoro.App.UI.UIManager;


namespace Dalnoro.Module
{
    public class MonsterIntrudeMonsterShowItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Index into the group's window of shown positions; in loop mode it can be negative or
        /// past the data count.
        /// </summary>
        public int DataIndex;
        public uint dataUid;
        public UIWidget uiWidget;
        public float alpha;
        
        public IShowData SubPanel;

        public void SetIndex(int i)
        {
            DataIndex = i;
        }

        public void SetAlpha(float alpha)
        {
            // Without a UIWidget on this object the call does nothing.
            if (uiWidget != null)
            {
                uiWidget.alpha = alpha;
            }
        }

        public override void Awake()
        {
            HotfixItem item = transform.GetChild(0).AddComponent<HotfixItem>();
            uiWidget = transform.GetComponent<UIWidget>();
            // The child hotfix item is initialized with a null name; SubPanel becomes null if the
            // resulting panel does not implement IShowData.
            item.InitWithHotfixName(null);
            SubPanel = item.panel as IShowData;
        }
        
        public override void OnDestory()
        { }

        public override void OnDisable()
        { }

        public override void OnEnable()
        { }
        
        public override void Start()
        { }
    }
}
