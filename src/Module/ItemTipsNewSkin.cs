/*
 * Item or equipment detail tip built from three panels in a grid: a details panel plus optional
 * "how to get" and drop-probability side panels. Awake attaches the panel components and
 * subscribes to the details panel's two callbacks. Each callback opens its own side panel and
 * closes the other one, and OnClose collapses whichever is open. Init decodes its argument into an
 * ItemInfo or an EquipInfo, using HotTipsManager.isEquip to choose which, and passes it to the
 * details panel. It then hides the sell, use and compose buttons. The static IsOpen flag follows
 * enable and disable.
 */
using System;
using Qingame;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ItemTipsNewSkin : IGameHotFixTipsSkinInterface
    {
        /// <summary>
        /// Set true in OnEnable and false in OnDisable.
        /// </summary>
        public static bool IsOpen;
        private UIGrid _grid;
        private BagInformationShow _show;
        private BagInformationGet _get;
        private BagInformationBox _box;
        /// <summary>
        /// True while one of the two side panels (get-way or probability) is open.
        /// </summary>
        private bool _isOpen = false;
        private PrefabMount _prefabMount;

        private UIWidget bg;
        public override void Awake()
        {
            // PrefabMount supplies the row templates by name for the get-way and probability
            // lists.
            _prefabMount = transform.GetComponent<PrefabMount>();
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _show = _grid.transform.Find("ArticlesDetails").AddComponent<BagInformationShow>();
            _get = _grid.transform.Find("GetWay").AddComponent<BagInformationGet>();
            _get.GetBagWayItem = _prefabMount.GetGameObject("GetBagWayItem");
            _box = _grid.transform.Find("Probability").AddComponent<BagInformationBox>();
            _box.BagInformationBoxItem = _prefabMount.GetGameObject("BagInformationBoxItem");
            //点击获取途径的时候，现实获取途径的信息
            _show.OnGetBack += OnGetBack;
            //点击宝箱概率回调
            _show.OnProbabilityBack += OnProbabilityBack;
        }

        public override int GetWidth()
        {
            if (bg != null)
                return bg.width;
            else
                return 0;
        }

        /// <summary>
        /// Each call closes both side panels and clears _isOpen before the new content is loaded.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            bg = transform.Find("Grid/ArticlesDetails/BgWidget").GetComponent<UIWidget>();
            _isOpen = false;
            _box.gameObject.SetActive(false);
            _get.gameObject.SetActive(false);

            object[] objs = null;
            // obj may be an object[] whose first element is the item and whose optional second
            // element is the gem-lock bool.
            if (obj is object[])
            {
                objs = obj as object[];
                obj = objs[0];
            }


            ItemInfo itemInfo = null;
            EquipInfo equipInfo = null;
            bool isShowGemLcok = false;
            // 如果为直接打开默认物品
            if (obj != null)
            {
                // The same uint means an item id or an equip id, depending on
                // HotTipsManager.isEquip.
                if (!HotTipsManager.isEquip)
                {
                    if (obj is ItemDefinition)
                    {
                        itemInfo = new ItemInfo();
                        itemInfo.itemId = (obj as ItemDefinition).id;
                    }
                    else if (obj is uint)
                    {
                        itemInfo = new ItemInfo();
                        itemInfo.itemId = Convert.ToUInt32(obj);
                    }
                    else if (obj is ItemInfo)
                    {
                        itemInfo = obj as ItemInfo;
                    }

                    // The lock flag is read only on the item path; it is ignored for equipment.
                    if (objs != null && objs.Length > 1 && objs[1] is bool)
                    {
                        isShowGemLcok = (bool)objs[1];
                    }
                }
                else
                {
                    if (obj is EquipDefinition)
                    {
                        equipInfo = new EquipInfo();
                        equipInfo.equipId = (obj as EquipDefinition).id;
                    }
                    else if (obj is uint)
                    {
                        equipInfo = new EquipInfo();
                        equipInfo.equipId = Convert.ToUInt32(obj);
                    }
                    else if (obj is EquipInfo)
                    {
                        equipInfo = obj as EquipInfo;
                    }
                }
            }

            if (itemInfo != null)
            {
                // The flag is passed to the details panel as a "isShowGemLcok" entry in its UIData
                // list. The entry is created once and then overwritten, so repeated calls keep a
                // single entry.
                var dataRefId = _show.transform.GetComponent<UIData>();
                if (dataRefId == null)
                {
                    dataRefId = _show.transform.AddComponent<UIData>();
                }
                var keyValue = dataRefId._dateList.Find(p => p.key == "isShowGemLcok");
                if (keyValue == null)
                {
                    keyValue = new UIDataInfo()
                    {
                        key = "isShowGemLcok"
                    };
                    dataRefId._dateList.Add(keyValue);
                }
                // Stored as 1 or 0.
                keyValue.value = isShowGemLcok ? 1 : 0;
                //物品是否可使用
                if (isShowGemLcok)
                {
                    // When the tip's ItemInfo is a separate object from the one ItemManager holds
                    // for the same id and that one is locked, the lock is copied onto the shown
                    // copy. It is only ever set to true here.
                    var refItemInfo = ItemManager.GetItemInfo(itemInfo.itemId);
                    if (refItemInfo != null && refItemInfo != itemInfo && refItemInfo.IsLock())
                    {
                        itemInfo.SetLock(true);
                    }
                }
                _show.Init(itemInfo);
            }
            else if (equipInfo != null)
            {
                // With neither an item nor equipment decoded, _show.Init is not called and the
                // details panel keeps its previous content.
                _show.Init(null, equipInfo);
            }
            // The three buttons are hidden after _show.Init, so they stay hidden even if that call
            // shows them.
            _grid.Reposition();
            (_show.GetPrivateField("_sellBtn") as GameObject).SetActive(false);
            (_show.GetPrivateField("_useBtn") as GameObject).SetActive(false);
            (_show.GetPrivateField("_composeBtn") as GameObject).SetActive(false);

        }

        public override UIWidget InitBg()
        {
            bg = transform.Find("Grid/ArticlesDetails/BgWidget").GetComponent<UIWidget>();
            return bg;
        }

        /// <summary>
        /// Pins the tip to its parent's origin and reports zero as the target position.
        /// </summary>
        public override Vector3 SetTargetPos()
        {
            transform.localPosition = Vector3.zero;
            return Vector3.zero;
        }


        public override void OnDestory()
        {
            // Removes the two subscriptions made in Awake.
            _show.OnGetBack -= OnGetBack;
            _show.OnProbabilityBack -= OnProbabilityBack;
        }

        public override void OnDisable()
        {
            ItemTipsNewSkin.IsOpen = false;
        }

        public override void OnEnable()
        {
            ItemTipsNewSkin.IsOpen = true;
        }
        public override void Start()
        {
        }
        public override void OnClose(GameObject button = null)
        {
            // Does nothing unless a side panel is open; otherwise it hides both panels and re-lays
            // out the grid.
            if (_isOpen)
            {
                _box.gameObject.SetActive(false);
                _get.gameObject.SetActive(false);
                _grid.Reposition();
                _isOpen = false;
            }
        }

        private void OnProbabilityBack(object obj)
        {
            // Opens only when nothing is open or the get-way panel is the one showing. A second
            // click while probability is already open is ignored, so _box.Init is not run again.
            if (!_isOpen || !_box.gameObject.activeSelf)
            {
                _isOpen = true;
                _get.gameObject.SetActive(false);
                _box.gameObject.SetActive(true);
                _box.Init(obj);
                _grid.Reposition();
            }
        }

        private void OnGetBack(object obj)
        {
            // Mirror of OnProbabilityBack: it switches from the probability panel or opens from
            // closed, and it ignores a repeat click while get-way is showing.
            if (!_isOpen || !_get.gameObject.activeSelf)
            {
                _isOpen = true;
                _box.gameObject.SetActive(false);
                _get.gameObject.SetActive(true);
                _get.Init(obj);
                _grid.Reposition();
            }
        }
    }
}
