/*
 * Keeps a grid of pooled CommonIcon views in step with a list of award definitions. It reuses
 * icons by index, hides surplus ones and repositions the grid. InitWithGridName must be called
 * first; until then, Init returns without drawing.
 */
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AwardIconList : IGameHotFixItemInterface
    {
        /// <summary>
        /// Holds every icon this list has created, hidden ones included, so SetGet changes the mark
        /// on all of them.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        private UIGrid _grid;
        public override void Awake()
        {
        }
        public AwardIconList InitWithGridName(string name)
        {
            _grid = transform.Find(name).GetComponent<UIGrid>();
            return this;
        }
        public void Init(List<AwardInfoDefinition> list, int width = 100)
        {
            if (_grid == null) return;
            for (var i = 0; i < list.Count; i++)
            {
                CommonIcon audioSetPanel = null;
                if (i >= _iconList.Count)
                {
                    audioSetPanel = GameObjectPoolManager.iconCache.AddComponent(_grid.transform.gameObject);
                    _iconList.Add(audioSetPanel);
                    // Lets a drag that starts on an icon scroll the enclosing scroll view.
                    audioSetPanel.AddComponent<UIDragScrollView>();
                }
                else
                {
                    audioSetPanel = _iconList[i];
                    audioSetPanel.gameObject.SetActive(true);
                }

                // width sets both sides of each icon and defaults to 100.
                audioSetPanel.SetSize(width, width);
                var info = list[i];
                UIUtil.UpdateIconShow(audioSetPanel, info.id, info.type, info.count, false, audioSetPanel.gameObject, TipsTriggerType.FromEvent, (byte)COMMON_ICON_SLOT.DEFAULT);
            }
            for (var i = list.Count; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
        }
        /// <summary>
        /// Marks or unmarks every cached icon at once, with no per-item choice.
        /// </summary>
        public void SetGet(bool isSelected)
        {
            foreach (var item in _iconList.GetList())
            {
                item.isSelect = isSelected;
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_iconList != null)
            {
                _iconList.OnDisable();
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
