/*
 * Runs the totem prayer panel for one camp. Init receives an AncientWarsCampInfo and loads the
 * camp's totem, prize and buff definitions; RefreshUI then lays out buff rows and bar markers, and
 * RefreshItem lays out the totem icons, all reusing pooled child items by index. OnEnable
 * subscribes to the pray button, prayer replies, totem pushes and item count changes, and
 * OnDisable removes them along with any pending timer. A pray click sends a request when a cost
 * item is owned. The reply highlights the matching totem and, when the camp's totem list has
 * emptied, schedules a delayed rebuild of the icons.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class AncientWarsTotemsPanel : IGameHotFixPanelInterface
    {
        //预制体
        private GameObject AncientWarsTotemsItem;
        private GameObject AncientWarsTotemsBuff;
        private GameObject AncientWarsTotemsBarItem;
        //buff列表
        private UIScrollView _buffSv;
        private UIGrid _buffGrid;
        //图腾列表
        private List<AncientWarsTotemsItem> _itemList = new List<AncientWarsTotemsItem>();

        private List<AncientWarsTotemsBuff> _buffList = new List<AncientWarsTotemsBuff>();

        private List<AncientWarsTotemsBarItem> _barList = new List<AncientWarsTotemsBarItem>();

        private UIProgressBar _bar;

        /// <summary>
        /// Pixel width of the bar widget, read once in Awake and used to place each marker in
        /// proportion along it.
        /// </summary>
        private int _barWidth;

        private UILabel _proLabel;

        private Transform _barGroup;

        private UIGrid _grid;

        private GameObject _prayButton;

        private ItemIconLoad _cost;

        private UILabel _costLabel;

        /// <summary>
        /// Camp state passed to Init; every refresh reads it, and it is compared with the camp
        /// carried by pushed events.
        /// </summary>
        private AncientWarsCampInfo _info;

        private PrefabMount _prefabMount;

        private AncientWarsPrizeDefinition _prizeDef;

        private AncientWarsDefinition _def;

        private AncientWarsBuffDefinition _buffDef;

        private PreviewLoad _previewLoad;

        /// <summary>
        /// True while a delayed ClearItem call is pending, so that a new prayer can cancel it and
        /// rebuild at once.
        /// </summary>
        private bool isClearIteming;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();

            // The three item prefabs come from the PrefabMount on this panel, and every child list
            // below is cloned from them.
            AncientWarsTotemsItem = _prefabMount.GetGameObject("AncientWarsTotemsItem");
            AncientWarsTotemsBuff = _prefabMount.GetGameObject("AncientWarsTotemsBuff");
            AncientWarsTotemsBarItem = _prefabMount.GetGameObject("AncientWarsTotemsBarItem");
            _buffSv = transform.Find("BuffSv").GetComponent<UIScrollView>();
            _buffGrid = _buffSv.transform.Find("Grid").GetComponent<UIGrid>();
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _barWidth = _bar.transform.GetComponent<UIWidget>().width;
            _proLabel = transform.Find("ProLabel").GetComponent<UILabel>();
            _barGroup = transform.Find("BarGroup");
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _prayButton = transform.Find("PrayButton").gameObject;
            _cost = transform.Find("Cost").AddComponent<ItemIconLoad>();
            _costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
            _previewLoad = transform.Find("BgTexture").AddComponent<PreviewLoad>();
        }

        /// <summary>
        /// obj must be an AncientWarsCampInfo, since _info is used without a null check; Awake must
        /// already have run.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Clears the pending flag left from an earlier opening; OnDisable has already removed
            // any old timer.
            isClearIteming = false;
            _info = obj as AncientWarsCampInfo;
            _previewLoad.Init(HotfixAssetChildPath.PreviewAncientWars, AncientWarsManager.TotemsTex + _info.camp, null);
            _def = AncientWarsDefined.GetInstance().GetDeByType(_info.camp, AncientWarsDefined.AncientWarsTotems);
            // Without a totem definition, _prizeDef keeps any earlier value and the cost label is
            // not refreshed.
            if (_def != null)
            {
                _prizeDef = AncientWarsDefined.GetInstance().GetPrizeDef(AncientWarsDefined.PrizeTotems, _def.prizeId);
                RefreshCost();
            }
            _buffDef = AncientWarsDefined.GetInstance().GetBuffDef(AncientWarsDefined.TotemsBuff, _info.totemsBuffId);
            RefreshUI();
            RefreshItem();
        }

        private void RefreshItem()
        {
            // A maxExp of -1 is treated as no cap and keeps isMax false; otherwise reaching maxExp
            // marks every totem as maxed, which keeps every icon in colour.
            bool isMax = _info.totemsExp >= _info.maxExp && _info.maxExp != -1;
            for (int i = 0; i < AncientWarsManager.TotemsPointNum; i++)
            {
                AncientWarsTotemsItem item = null;
                // Existing items are reused by index and reactivated; only missing ones are cloned
                // from the prefab, so the pool grows to TotemsPointNum and never shrinks.
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    HotfixItem child = NGUITools.AddChild(_grid.gameObject, AncientWarsTotemsItem).GetComponent<HotfixItem>();
                    // If the HotfixItem does not yet carry its script object, it is created from
                    // the hotfix class name before the cast.
                    if (child.panel == null)
                    {
                        child.InitWithHotfixName(typeof(AncientWarsTotemsItem).Name);
                    }
                    item = child.panel as AncientWarsTotemsItem;
                    _itemList.Add(item);
                }
                _grid.Reposition();
                // Slot ids start at 1, so index 0 becomes id 1; these are the ids compared in
                // OnPrayTotemsBack.
                item.Init(_info, (uint)(i + 1), isMax);
            }
        }

        private void RefreshUI()
        {
            // With no buff definition or no tiers, nothing is changed, including the bar and the
            // progress label.
            if (_buffDef != null && _buffDef.subList.Count > 0)
            {
                byte curLevel = 0;
                // The last tier's param serves as the full scale; every marker position and the
                // bar value are fractions of it.
                long maxValues = _buffDef.subList[_buffDef.subList.Count - 1].param;
                for (int i = 0; i < _buffDef.subList.Count; i++)
                {
                    AncientWarsBuffSubDefinition sub = _buffDef.subList[i];

                    AncientWarsTotemsBuff buff = GetBuffItem(i);
                    AncientWarsTotemsBarItem barItem = GetBarItem(i);

                    // curLevel ends as the level of the last tier, in list order, whose threshold
                    // totemsExp reaches, or 0 if none is reached.
                    if (_info.totemsExp >= sub.param)
                    {
                        curLevel = sub.buffLevel;
                    }
                    barItem.Init(sub.param, sub.buffLevel);
                    // Marker x is param / maxValues * _barWidth; with param 500, maxValues 1000
                    // and width 400 it sits at 200.
                    barItem.transform.localPosition = new Vector3((float)sub.param / maxValues * _barWidth, 0, 0);
                    buff.Init(sub);
                }

                // States are set in a second pass because curLevel is only final after every tier
                // has been checked.
                for (int i = 0; i < _buffDef.subList.Count; i++)
                {
                    _buffList[i].SetState(curLevel);
                }

                // Pooled rows and markers beyond the tier count are hidden, not destroyed, so a
                // later definition with more tiers can reuse them.
                for (int i = _buffDef.subList.Count; i < _buffList.Count; i++)
                {
                    _buffList[i].gameObject.SetActive(false);
                }

                for (int i = _buffDef.subList.Count; i < _barList.Count; i++)
                {
                    _barList[i].gameObject.SetActive(false);
                }
                // Repositioning and the scroll reset run after the activation changes, so hidden
                // rows leave no gaps.
                _buffGrid.Reposition();
                _buffSv.ResetPosition();
                // For example, 300 experience out of 1000 gives a bar value of 0.3 and the label
                // 300/1000.
                _bar.value = (float)_info.totemsExp / maxValues;
                _proLabel.text = _info.totemsExp + "/" + maxValues;
            }
        }

        private void RefreshCost()
        {
            // The cost is always one unit of the item named by param1; the owned count follows the
            // slash and goes through TextColorUtil.GetRed when it is zero.
            if (_prizeDef != null)
            {
                _cost.Init((uint)_prizeDef.param1);
                if (ItemManager.GetItemCount((uint)_prizeDef.param1) == 0)
                {
                    _costLabel.text = TextColorUtil.GetRed("1/" + ItemManager.GetItemCount((uint)_prizeDef.param1));
                }
                else
                {
                    _costLabel.text = "1/" + ItemManager.GetItemCount((uint)_prizeDef.param1);
                }
            }
        }

        /// <summary>
        /// Returns the pooled row at index i, reactivated, or clones a new one when i is past the
        /// end; callers go up in order, so a new row lands at index i.
        /// </summary>
        private AncientWarsTotemsBuff GetBuffItem(int i)
        {
            AncientWarsTotemsBuff buff;
            if (i < _buffList.Count)
            {
                buff = _buffList[i];
                buff.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem child = NGUITools.AddChild(_buffGrid.gameObject, AncientWarsTotemsBuff).GetComponent<HotfixItem>();
                if (child.panel == null)
                {
                    child.InitWithHotfixName(typeof(AncientWarsTotemsBuff).Name);
                }
                buff = child.panel as AncientWarsTotemsBuff;
                _buffList.Add(buff);
            }
            return buff;
        }

        /// <summary>
        /// Same pooling as GetBuffItem, for the markers parented under _barGroup.
        /// </summary>
        private AncientWarsTotemsBarItem GetBarItem(int i)
        {
            AncientWarsTotemsBarItem barItem;
            if (i < _barList.Count)
            {
                barItem = _barList[i];
                barItem.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem child = NGUITools.AddChild(_barGroup.gameObject, AncientWarsTotemsBarItem).GetComponent<HotfixItem>();
                if (child.panel == null)
                {
                    child.InitWithHotfixName(typeof(AncientWarsTotemsBarItem).Name);
                }
                barItem = child.panel as AncientWarsTotemsBarItem;
                _barList.Add(barItem);
            }
            return barItem;
        }

        private AncientWarsTotemsItem GetItem(int i)
        {
            AncientWarsTotemsItem item;
            if (i < _barList.Count)
            {
                item = _itemList[i];
                item.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem child = NGUITools.AddChild(_grid.gameObject, AncientWarsTotemsItem).GetComponent<HotfixItem>();
                if (child.panel == null)
                {
                    child.InitWithHotfixName(typeof(AncientWarsTotemsItem).Name);
                }
                item = child.panel as AncientWarsTotemsItem;
                _itemList.Add(item);
            }
            return item;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes every subscription made in OnEnable and drops any pending ClearItem timer,
            // so it cannot fire while the panel is hidden.
            UIEventListener.Get(_prayButton).onClick -= OnPrayClick;
            AncientWarsManager.OnPrayTotemsBack -= OnPrayTotemsBack;
            AncientWarsManager.OnTotemsPush -= OnTotemsPush;
            ItemManager.OnCountChange -= OnCountChange;
            Tick.RemoveTimeoutInvoke(ClearItem);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_prayButton).onClick += OnPrayClick;
            AncientWarsManager.OnPrayTotemsBack += OnPrayTotemsBack;
            AncientWarsManager.OnTotemsPush += OnTotemsPush;
            ItemManager.OnCountChange += OnCountChange;
        }

        /// <summary>
        /// Only pushes for the displayed camp refresh. The buff layout always updates, while the
        /// totem icons are rebuilt only once experience reaches maxExp.
        /// </summary>
        private void OnTotemsPush(byte camp)
        {
            if (_info != null && _info.camp == camp)
            {
                RefreshUI();
                if (_info.totemsExp >= _info.maxExp)
                {
                    RefreshItem();
                }
            }
        }

        /// <summary>
        /// Any item count change refreshes the cost label, whichever item changed.
        /// </summary>
        private void OnCountChange(uint arg1, long arg2)
        {
            RefreshCost();
        }

        //祈福返回
        private void OnPrayTotemsBack(uint camp, uint id)
        {
            // Replies for other camps are ignored; at most one totem with the returned id plays
            // its effect.
            if (_info != null && _info.camp == camp)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    if (_itemList[i].id == id)
                    {
                        _itemList[i].ShowEffect();
                        break;
                    }
                }
                //移除定时器,防止图腾激活后一直存在定时器
                Tick.RemoveTimeoutInvoke(ClearItem);

                // When the camp's totem list is empty after a reply with a nonzero id, the icons
                // are rebuilt after a delay instead of at once, and the flag lets OnPrayClick cut
                // that delay short.
                if (_info.totemList.Count <= 0 && id != 0)
                {
                    isClearIteming = true;
                    Tick.AddTimeoutInvoke(ClearItem, 1); //延迟一秒执行,播放签特效
                }
            }
        }

        /// <summary>
        /// Shows the activation tip and rebuilds every icon; with an empty totem list and
        /// experience below maxExp, all icons turn grey again.
        /// </summary>
        private void ClearItem()
        {
            UIManager.ShowFloatTips(LangDefined.GetText("图腾激活"));
            RefreshItem();
        }

        private void OnPrayClick(GameObject go)
        {
            // Nothing happens without a prize definition; the required item is param1, the same
            // item RefreshCost displays.
            if (_prizeDef != null)
            {
                uint id = (uint)_prizeDef.param1;
                if (ItemManager.GetItemCount(id) > 0)
                {
                    // A pending delayed rebuild runs now, so the icons are reset before the next
                    // reply highlights one.
                    if (isClearIteming)
                    {
                        Tick.RemoveTimeoutInvoke(ClearItem);
                        RefreshItem();
                        isClearIteming = false;
                    }
                    // The request is sent only when at least one cost item is owned, and its
                    // result arrives through OnPrayTotemsBack.
                    AncientWarsManager.ReqPrayTotems(_info);
                }
                else
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足无法祈福"), ItemDefined.GetInstance().GetItemName(id)));
                }
            }
        }

        public override void Start()
        {
            
        }
    }
}
