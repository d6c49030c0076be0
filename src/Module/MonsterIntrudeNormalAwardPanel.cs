/*
 * Shows a grid of reward icons with a description and title. ShowAwardParm carries parallel item
 * id and count arrays plus the two texts. Init accepts either a uint level id, looked up in the
 * enemy list with fixed texts, or a ShowAwardParm with its own texts. Icons are reused through a
 * ListCache and extras are hidden. Any other argument only repositions the grid.
 */
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.Hotfix;
using System;

namespace Dalnoro.Module
{
    public class ShowAwardParm
    {
        /// <summary>
        /// itemNum is read at the same index as itemId, so it needs at least as many elements.
        /// </summary>
        public uint[] itemId;
        public long[] itemNum;
        public string des;
        public string title;
    }
    public class MonsterIntrudeNormalAwardPanel : IGameHotFixPanelInterface
    {
        #region MyRegion
        ListCache<CommonIcon> list = new ListCache<CommonIcon>();
        private PrefabMount _perfabMount;

        private UIScrollView _ScrollViewSv;

        private UIGrid _ScrollViewGrid;

        private UILabel _desLabel;

        private UILabel _TitleLabel;

        #endregion

        // 避免和Editor工具冲突
        void GenAwake()
        {
            _perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();

            _ScrollViewSv = transform.Find("_Scroll View").GetComponent<UIScrollView>();
            _ScrollViewGrid = transform.Find("_Scroll View/Grid").GetComponent<UIGrid>();
            _desLabel = transform.Find("label").GetComponent<UILabel>();
            _TitleLabel = transform.Find("Title/TitleLabel").GetComponent<UILabel>();
        }
        #region override
        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if(obj is uint)
            {
                var levelId = Convert.ToUInt32(obj);
                // The level id must exist in enemylist; Find returns null for a missing id, and
                // reading t.itemId then throws.
                var t = MonsterIntrudeDefined.GetInstance().enemylist.Find(p => p.levelId == levelId);
                for (int i = 0; i < t.itemId.Length; i++)
                {
                    var icon = GetItem(i);
                    icon.UpdateIconShow(t.itemId[i], (byte)ICON_TYPE.ITEM, t.itemNum[i], false, icon.gameObject, TipsTriggerType.CLICK, (byte)ToolTipsType.EUIPMENT);
                }
                var allicon = list.GetList();
                // Icons left over from an earlier, longer list are hidden.
                for (int i = t.itemId.Length; i < allicon.Count; i++)
                {
                    if (allicon[i] != null)
                    {
                        allicon[i].gameObject.SetActive(false);
                    }
                }
                _desLabel.text = LangDefined.GetText("根据伤害百分比发放");
                _TitleLabel.text = LangDefined.GetText("魔物奖励");
            }
            else if(obj is ShowAwardParm)
            {
                var t = obj as ShowAwardParm;
                for (int i = 0; i < t.itemId.Length; i++)
                {
                    var icon = GetItem(i);
                    icon.UpdateIconShow(t.itemId[i], (byte)ICON_TYPE.ITEM, t.itemNum[i], false, icon.gameObject, TipsTriggerType.CLICK, (byte)ToolTipsType.EUIPMENT);
                }
                var allicon = list.GetList();
                for (int i = t.itemId.Length; i < allicon.Count; i++)
                {
                    if (allicon[i] != null)
                    {
                        allicon[i].gameObject.SetActive(false);
                    }
                }
                _desLabel.text = t.des;
                _TitleLabel.text = t.title;
            }

            // The grid is repositioned and the scroll view reset after either branch, since the
            // number of visible icons may have changed.
            _ScrollViewGrid.Reposition();
            _ScrollViewSv.ResetPosition();
        }

        /// <summary>
        /// Callers ask for indexes in order from 0, so each miss adds exactly one icon under the
        /// grid from the shared icon cache.
        /// </summary>
        public CommonIcon GetItem(int i)
        {
            if(list.Count > i)
            {
                return list[i];
            }
            else
            {
                var item = App.Cache.GameObjectPoolManager.iconCache.AddComponent(_ScrollViewGrid.gameObject);
                list.Add(item);
                return item;
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            list.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
        #endregion
    }
}
