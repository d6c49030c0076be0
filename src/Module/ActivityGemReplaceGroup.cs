/*
 * Drives one gem-replacement entry: material slots for the gems to spend, an optional wished gem
 * with a progress bar, an extra item cost and a confirm button. Selection state lives in the
 * ActivityGemReplaceSubInfo that the handler returns for the definition's id and subId, and each
 * method fetches it again instead of caching it. A null hopeGem list means random mode, with no
 * wished gem. Clicks open GemSelectPanel with a callback. OnOkClick sends the Refining request
 * after checks and a confirmation, and the handler's OnHopeSelect and OnDrawComplete events,
 * filtered by id and subId, redraw the entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Random = UnityEngine.Random;

namespace Dalnoro.Module
{
    public class ActivityGemReplaceGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Pixel size used for both the material slot icons and the wished-gem icon.
        /// </summary>
        public int iconSize = 65;
        /// <summary>
        /// Assigned by the owning panel before Init; SetTex leaves the background untouched when it
        /// is null.
        /// </summary>
        public TextureMount mount;

        private List<ActivityGemReplaceAddItem> _addList = new List<ActivityGemReplaceAddItem>();

        private UIGrid _grid;
        private UIWidget _okButton;

        private GameObject _add;
        private GameObject _random;
        private GameObject _produce;

        private CommonIcon _icon;
        private UIProgressBar _bar;
        private UILabel _proLabel;

        private ItemIconLoad _costIcon;
        private UILabel _costLabel;

        /// <summary>
        /// Kept only for the open-state check in OnOkClick.
        /// </summary>
        private ActivityInfo _info;

        private UILabel _nameLabel;
        private UITexture _bgTexture;

        private ActivityGemReplaceDefinition _def;

        private GameObject _container;
        /// <summary>
        /// Time.time when the draw effect started; OnContainerClick ignores clicks until two
        /// seconds after it.
        /// </summary>
        private float _time;
        /// <summary>
        /// Items gained by the last draw, held while the effect plays and shown by
        /// EffectTimeoutInvoke.
        /// </summary>
        private List<ItemGetInfo> _itemList;

        public override void Awake()
        {
            Transform grid = transform.Find("Grid");
            _grid = grid.GetComponent<UIGrid>();
            // Each Grid child becomes a hotfix-wrapped slot. The child order sets the slot index
            // that RefreshCosts matches against costList. All children are switched on here, and
            // RefreshCosts hides the ones not needed.
            for (int i = 0; i < grid.childCount; i++)
            {
                Transform child = grid.GetChild(i);
                child.gameObject.SetActive(true);
                HotfixItem hotfixItem = child.AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(ActivityGemReplaceAddItem).Name);
                ActivityGemReplaceAddItem item = hotfixItem.panel as ActivityGemReplaceAddItem;
                _addList.Add(item);
            }

            _okButton = transform.Find("OkButton").GetComponent<UIWidget>();

            _produce = transform.Find("Produce").gameObject;
            _add = transform.Find("Produce/Add").gameObject;
            _random = transform.Find("Produce/Random").gameObject;
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();

            _costIcon = transform.Find("CostIcon").AddComponent<ItemIconLoad>();
            _costLabel = _costIcon.transform.Find("CostLabel").GetComponent<UILabel>();

            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _bgTexture = transform.Find("BgTexture").GetComponent<UITexture>();

            // The container is optional. Without it, OnDrawComplete shows the results at once
            // instead of playing an effect first.
            Transform cont = transform.Find("Container");
            if (cont != null)
            {
                _container = cont.gameObject;
            }
        }

        public void Init(ActivityInfo info, ActivityGemReplaceDefinition def)
        {
            // Hides any effect left open by an earlier draw and resets its start time.
            if (_container != null)
            {
                _container.SetActive(false);
            }

            _time = 0;
            _info = info;
            _def = def;
            _nameLabel.text = _def.name;
            // RefreshCosts also updates the button. RefreshSelect may hide the whole entry when
            // getNum does not match hopeGem.
            RefreshCosts();
            RefreshSelect();
            RefreshStep();
            RefreshCostItem();
            SetTex();
        }

        private void SetTex()
        {
            if (mount != null)
            {
                // The texture is looked up by the definition's type as a string. The widget takes
                // the texture's pixel size, and a missing texture keeps the old size but clears
                // the image.
                Texture tex = mount.GetTexture(_def.type.ToString());
                if (tex != null)
                {
                    _bgTexture.width = tex.width;
                    _bgTexture.height = tex.height;
                }

                _bgTexture.mainTexture = tex;
            }
        }

        private void RefreshCostItem()
        {
            // A costId of 0 means no extra item is needed, so the cost display is hidden.
            if (_def.costId == 0)
            {
                _costIcon.gameObject.SetActive(false);
                return;
            }

            _costIcon.gameObject.SetActive(true);
            _costIcon.Init(_def.costId);
            // The amount turns red when the player holds less than required; for example, 3 owned
            // against a costNum of 5 shows a red 5.
            _costLabel.text = ItemManager.GetItemCount(_def.costId) >= _def.costNum
                ? _def.costNum.ToString()
                : _def.costNum.ToString().GetRed();
        }

        private void RefreshSelect()
        {
            // Random mode has no wished gem to pick, so the random marker shows and the bar and
            // icon are cleared.
            if (_def.hopeGem == null)
            {
                _random.SetActive(true);
                _add.SetActive(false);
                _bar.gameObject.SetActive(false);
                if (_icon != null)
                {
                    _icon.Clear();
                }

                return;
            }

            ActivityGemReplaceSubInfo info =
                HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);
            // Wished-gem mode needs one getNum count per hopeGem entry, because RefreshStep reads
            // getNum at the wished gem's index. Otherwise the whole entry is hidden.
            if (_def.getNum != null && _def.getNum.Count == _def.hopeGem.Count)
            {
                _random.SetActive(false);
                // A chosen gem shows its icon and the progress bar. With none chosen, the Add
                // marker shows and the bar is hidden.
                if (info.selectId != 0)
                {
                    _add.SetActive(false);

                    if (_icon == null)
                    {
                        _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Produce/Icon").gameObject,
                            _icon);
                    }

                    _icon.SetSize(iconSize, iconSize, false);
                    _icon.Init((byte)IconType.ITEM, info.selectId);
                    _bar.gameObject.SetActive(true);
                }
                else
                {
                    _add.SetActive(true);
                    if (_icon != null)
                    {
                        _icon.Clear();
                    }

                    _bar.gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void RefreshCosts()
        {
            ActivityGemReplaceSubInfo info =
                HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);
            // Slot i shows costList[i] when one was chosen and the empty placeholder (id 0)
            // otherwise. With costGemNum 3, two chosen gems and five slots, slots 0 and 1 show
            // gems, slot 2 shows Add, and slots 3 and 4 are hidden. A costGemNum above the slot
            // count uses only the slots that exist.
            for (int i = 0; i < _def.costGemNum; i++)
            {
                if (i < _addList.Count)
                {
                    ActivityGemReplaceAddItem item = _addList[i];
                    item.gameObject.SetActive(true);
                    item.Init((uint)(info.costList.Count > i ? info.costList[i] : 0), iconSize);
                }
            }

            for (int i = (int)_def.costGemNum; i < _addList.Count; i++)
            {
                _addList[i].gameObject.SetActive(false);
            }

            if (_grid != null)
            {
                // The grid is laid out again because the number of visible slots may have changed.
                _grid.Reposition();
            }

            RefreshButton();
        }

        private void RefreshStep()
        {
            ActivityGemReplaceSubInfo info =
                HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);
            // Progress is times divided by the getNum entry at the wished gem's position in
            // hopeGem. For example, times 3 against a required 10 gives a bar value of 0.3 and the
            // text 3/10. With no wished gem, the bar keeps the state RefreshSelect left.
            if (info.selectId != 0)
            {
                _bar.gameObject.SetActive(true);
                int index = _def.hopeGem.IndexOf(info.selectId);
                _bar.value = info.times / (float)_def.getNum[index];
                _proLabel.text = info.times + "/" + _def.getNum[index];
            }
        }

        private void RefreshButton()
        {
            // Grays the button under the same first two conditions that OnOkClick rejects: no
            // wished gem in wished-gem mode, or fewer chosen gems than costGemNum. It does not
            // check the extra item cost.
            ActivityGemReplaceSubInfo info =
                HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);

            if (_def.hopeGem != null)
            {
                if (info.selectId == 0)
                {
                    _okButton.SetGray(true);
                    return;
                }
            }

            if (info.costList.Count < _def.costGemNum)
            {
                _okButton.SetGray(true);
                return;
            }

            _okButton.SetGray(false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Undoes every subscription made in OnEnable and hands back the pooled icon, which
            // RefreshSelect fetches again when it next needs one.
            UIEventListener.Get(_okButton.gameObject).onClick -= OnOkClick;
            for (int i = 0; i < _addList.Count; i++)
            {
                UIEventListener.Get(_addList[i].gameObject).onClick -= OnAddClick;
            }

            UIEventListener.Get(_produce).onClick -= OnProduceClick;
            HotfixActivityManager.activityGemReplaceHandler.OnHopeSelect -= OnHopeSelect;
            HotfixActivityManager.activityGemReplaceHandler.OnDrawComplete -= OnDrawComplete;
            ItemManager.OnCountChange -= OnCountChange;

            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }

            if (_container != null)
            {
                UIEventListener.Get(_container).onClick -= OnContainerClick;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton.gameObject).onClick += OnOkClick;
            for (int i = 0; i < _addList.Count; i++)
            {
                UIEventListener.Get(_addList[i].gameObject).onClick += OnAddClick;
            }

            UIEventListener.Get(_produce).onClick += OnProduceClick;
            HotfixActivityManager.activityGemReplaceHandler.OnHopeSelect += OnHopeSelect;
            HotfixActivityManager.activityGemReplaceHandler.OnDrawComplete += OnDrawComplete;
            ItemManager.OnCountChange += OnCountChange;

            if (_container != null)
            {
                UIEventListener.Get(_container).onClick += OnContainerClick;
            }
        }

        private void OnContainerClick(GameObject go)
        {
            // Clicks within two seconds after the draw effect started do nothing; later clicks
            // hide the container.
            if (Time.time - _time > 2)
            {
                _container.SetActive(false);
            }
        }

        private void OnCountChange(uint id, long arg2)
        {
            // Only changes to the extra cost item are handled here; gem counts are read again
            // whenever the selection panel opens.
            if (id == _def.costId)
            {
                RefreshCostItem();
            }
        }

        private void OnDrawComplete(uint id, uint subId)
        {
            // Every entry hears the handler event, so only the one whose id and subId match
            // reacts.
            if (id == _def.id && subId == _def.subId)
            {
                if (_container == null)
                {
                    // Without an effect container, the results are shown at once and the entry is
                    // redrawn.
                    PropertyManager.ShowItemList(string.Empty, (byte)1);
                    RefreshSelect();
                    RefreshStep();
                    RefreshCosts();
                }
                else
                {
                    // The results are captured now. Switching the container off and then on
                    // restarts it even if it was still active. EffectTimeoutInvoke finishes the
                    // sequence after 1.5 seconds.
                    _itemList = PropertyManager.GetAllList();
                    _time = Time.time;
                    _container.SetActive(false);
                    _container.SetActive(true);
                    Qingame.Utils.Tick.AddTimeoutInvoke(EffectTimeoutInvoke, 1.5f);
                }
            }
        }

        private void EffectTimeoutInvoke()
        {
            _container.SetActive(false);
            // The item panel opens only when the draw produced items. The list is then dropped, so
            // a later draw starts empty.
            if (_itemList != null && _itemList.Count > 0)
            {
                UIManager.ShowModule("ItemGetPanel", new object[] { string.Empty, _itemList, (byte)1 });
            }

            _itemList = null;

            RefreshSelect();
            RefreshStep();
            RefreshCosts();
        }

        private void OnHopeSelect(uint id, uint subId)
        {
            // Redraws the wished gem and its progress after the handler reports a new selection
            // for this entry.
            if (id == _def.id && subId == _def.subId)
            {
                RefreshSelect();
                RefreshStep();
            }
        }

        private void OnProduceClick(GameObject go)
        {
            // Only wished-gem mode has a wished gem to choose, so the click does nothing in random
            // mode.
            if (_def.hopeGem != null)
            {
                List<GemSelectInfo> gemSelects = new List<GemSelectInfo>();
                List<byte> camp = new List<byte>();
                // Each hopeGem id is offered with a count of 1, but only when both a gemstone
                // definition and an item definition exist for it. The camp list collects each
                // distinct exCamp of the offered gems.
                for (int i = 0; i < _def.hopeGem.Count; i++)
                {
                    uint hopeGemId = _def.hopeGem[i];
                    GemstoneDefinition gemstoneDefinition =
                        GemstoneDefined.GetInstance().GetGemstoneDefinition(hopeGemId, 1);
                    if (gemstoneDefinition != null)
                    {
                        GemSelectInfo gemSelectInfo = new GemSelectInfo();
                        gemSelectInfo.def = ItemDefined.GetInstance().GetItemDefinition(hopeGemId);
                        if (gemSelectInfo.def != null)
                        {
                            gemSelectInfo.count = 1;
                            gemSelectInfo.gemDef = gemstoneDefinition;
                            gemSelects.Add(gemSelectInfo);
                            if (!camp.Contains(gemstoneDefinition.exCamp))
                                camp.Add(gemstoneDefinition.exCamp);
                        }
                    }
                }

                List<uint> selectList = new List<uint>();
                ActivityGemReplaceSubInfo subInfo =
                    HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);
                // The current wished gem is preselected, and the panel allows one choice, which it
                // returns to OnProduceConfirm.
                selectList.Add(subInfo.selectId);
                GemSelectData data = new GemSelectData(camp, gemSelects, selectList, (uint)1, OnProduceConfirm);
                UIManager.ShowModule(HotfixUIModuleName.GemSelectPanel, data);
            }
        }

        /// <summary>
        /// Orders unlocked gems before locked ones, then by ascending item id.
        /// </summary>
        private int GemSelectSort(GemSelectInfo x, GemSelectInfo y)
        {
            if (x.isLock && !y.isLock)
            {
                return 1;
            }

            if (!x.isLock && y.isLock)
            {
                return -1;
            }

            if (x.def.id > y.def.id)
            {
                return 1;
            }

            if (x.def.id < y.def.id)
            {
                return -1;
            }

            return 0;
        }

        private void OnProduceConfirm(object obj)
        {
            List<uint> select = obj as List<uint>;
            if (select.Count > 0)
            {
                ActivityGemReplaceSubInfo subInfo =
                    HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);
                // A request is sent only when the first choice is nonzero and differs from the
                // current one. The display is redrawn later through OnHopeSelect, not here.
                if (select[0] != subInfo.selectId && select[0] != 0)
                {
                    HotfixActivityManager.ReqJoinActivity(_def.id, _def.subId,
                        ActivityGemReplaceHandler.SelectHope, (int)select[0]);
                }
            }
        }

        private void OnAddClick(GameObject go)
        {
            ActivityGemReplaceSubInfo subInfo =
                HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);

            // In wished-gem mode, materials can be picked only after the wished gem.
            if (_def.hopeGem != null)
            {
                if (subInfo.selectId == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先选择心愿宝石"), 1f);
                    return;
                }
            }

            // Amounts from GetOtherSelect are subtracted from owned counts in AddList. Only owned
            // gems of the definition's quality are offered.
            List<ItemGetInfo> otherList = HotfixActivityManager.activityGemReplaceHandler.GetOtherSelect(_def.id,
                _def.subId);
            List<ItemInfo> infos = ItemManager.GetItemListBySection(ItemSection.GEMSTONE);
            infos = infos.FindAll(p => p.definition.quality == _def.quality);
            List<GemSelectInfo> gemSelects = new List<GemSelectInfo>();

            List<byte> camp = null;
            // With no exCamp list, camp values 0 to 6 are offered and every gem of the right
            // quality passes. Otherwise, only gems whose exCamp is in the list are kept.
            if (_def.exCamp == null)
            {
                camp = new List<byte>();
                camp.Add(0);
                camp.Add(1);
                camp.Add(2);
                camp.Add(3);
                camp.Add(4);
                camp.Add(5);
                camp.Add(6);
                for (int i = 0; i < infos.Count; i++)
                {
                    ItemInfo itemInfo = infos[i];
                    AddList(otherList, gemSelects, itemInfo);
                }
            }
            else
            {
                camp = new List<byte>(_def.exCamp);
                for (int i = 0; i < infos.Count; i++)
                {
                    ItemInfo itemInfo = infos[i];
                    GemstoneDefinition gemDef =
                        GemstoneDefined.GetInstance().GetGemstoneDefinition(itemInfo.itemId, 1);
                    if (gemDef != null && camp.Contains(gemDef.exCamp))
                    {
                        AddList(otherList, gemSelects, itemInfo);
                    }
                }
            }


            List<uint> selectList = new List<uint>();
            // The current materials are preselected, up to costGemNum may be chosen and lock state
            // is shown. The result goes to OnCostConfirm.
            selectList.AddRange(subInfo.costList);

            gemSelects.Sort(GemSelectSort);
            GemSelectData data = new GemSelectData(camp, gemSelects, selectList, _def.costGemNum, OnCostConfirm);
            data.isShowGemLock = true;
            UIManager.ShowModule(HotfixUIModuleName.GemSelectPanel, data);
        }

        /// <summary>
        /// Adds one owned gem stack, with its count reduced by the matching GetOtherSelect entry.
        /// That entry is then removed, so it is not subtracted again from a later stack with the
        /// same id. Owning 4 with 3 taken elsewhere lists 1; owning 2 with 2 taken lists nothing.
        /// </summary>
        private static void AddList(List<ItemGetInfo> otherList, List<GemSelectInfo> gemSelects, ItemInfo itemInfo)
        {
            GemSelectInfo gemSelectInfo = new GemSelectInfo();
            gemSelectInfo.def = itemInfo.definition;
            gemSelectInfo.count = itemInfo.count;
            gemSelectInfo.isLock = itemInfo.IsLock();
            ItemGetInfo getInfo = otherList.Find(p => p.id == itemInfo.itemId);
            if (getInfo != null)
            {
                otherList.Remove(getInfo);
                gemSelectInfo.count -= getInfo.count;
            }

            if (gemSelectInfo.count > 0)
            {
                gemSelects.Add(gemSelectInfo);
            }
        }

        private void OnCostConfirm(object obj)
        {
            List<uint> select = obj as List<uint>;
            ActivityGemReplaceSubInfo subInfo =
                HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);
            // The choice is written straight into the handler's sub info without a request. It is
            // sent only with the Refining request in OnOkClick.
            subInfo.costList.Clear();
            subInfo.costList.AddRange(select);
            RefreshCosts();
        }

        private void OnOkClick(GameObject go)
        {
            // Checks run in order: activity open, wished gem chosen, enough material gems, then
            // enough of the extra item. Each failure stops with a floating tip.
            if (ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.Activity)
            {
                ActivityGemReplaceSubInfo subInfo =
                    HotfixActivityManager.activityGemReplaceHandler.GetInfoByIdAndSubId(_def.id, _def.subId);

                if (_def.hopeGem != null)
                {
                    if (subInfo.selectId == 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("请先选择心愿宝石"), 1f);
                        return;
                    }
                }

                if (subInfo.costList.Count < _def.costGemNum)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先选择材料宝石"), 1f);
                    return;
                }

                if (_def.costId != 0)
                {
                    if (ItemManager.GetItemCount(_def.costId) < _def.costNum)
                    {
                        UIManager.ShowFloatTips(
                            string.Format(LangDefined.GetText("{0}不足"),
                                ItemDefined.GetInstance().GetItemName(_def.costId)), 1f);
                        return;
                    }
                }

                string confirmText = string.Empty;
                // The confirmation text differs between random mode and wished-gem mode.
                if (_def.hopeGem == null)
                {
                    confirmText = string.Format("是否消耗宝石进行淬炼?");
                }
                else
                {
                    confirmText = string.Format("是否消耗宝石进行精粹?");
                }

                UIManager.ShowAlert("DefaultConfirmAlertPanel", confirmText, p =>
                {
                    List<ItemGetInfo> infos = new List<ItemGetInfo>();
                    // Counts repeated ids in costList, so [101, 101, 205] becomes Id 101 Count 2
                    // and Id 205 Count 1. That list is JSON-encoded as the request's custom data.
                    for (int i = 0; i < subInfo.costList.Count; i++)
                    {
                        ItemGetInfo info = infos.Find(q => q.id == subInfo.costList[i]);
                        if (info == null)
                        {
                            info = new ItemGetInfo();
                            info.id = subInfo.costList[i];
                            infos.Add(info);
                        }

                        info.count++;
                    }

                    ArrayList list = new ArrayList();
                    for (int i = 0; i < infos.Count; i++)
                    {
                        Hashtable table = new Hashtable();
                        table["Id"] = infos[i].id;
                        table["Count"] = infos[i].count;
                        list.Add(table);
                    }

                    string custom = Qingame.Utils.JsonUtil.jsonEncode(list);

                    // OpenGet is called before the request. The results are read later in
                    // OnDrawComplete through ShowItemList or GetAllList.
                    PropertyManager.OpenGet();
                    HotfixActivityManager.ReqJoinActivity(_def.id, _def.subId,
                        ActivityGemReplaceHandler.Refining, null, custom);
                });
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
            }
        }

        public override void Start()
        {
        }
    }
}
