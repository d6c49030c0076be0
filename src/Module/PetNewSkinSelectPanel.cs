/*
 * Shows a scrollable list of candidate pet skins, lets the player toggle skins in and out of a
 * selection up to a limit, and hands the selection to a caller-supplied callback. The caller
 * passes a PetNewSkinSelectInfo into Init, which carries the candidates, the limit, the
 * limit-reached tip and the callback. Init sorts the candidates and fills the scroll view. Each
 * tap on a row goes through OnItemSelectEvent, which edits the shared _selectList and the counter
 * label. OnSelectClick validates the selection, asks for confirmation when any chosen skin has a
 * nonzero petUid, then invokes the callback and hides the panel.
 */
using System.Collections.Generic;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PetNewSkinSelectPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _sv;
        private List<HotfixCurrencyLoopBaseInfo> _infoList = new List<HotfixCurrencyLoopBaseInfo>();
        private UILabel _noLabel;

        private UnityEngine.GameObject _selectButton;
        private UILabel _numLabel;
        /// <summary>
        /// Skins chosen so far, in tap order. The confirm callback receives this same list
        /// instance, and the next Init clears it.
        /// </summary>
        private List<PetSkinInfo> _selectList = new List<PetSkinInfo>();
        
        private PrefabMount _mount;
        private PetNewSkinSelectInfo _info;
        
        /// <summary>
        /// Row count per line comes from the scene's UIGrid; a maxPerLine of 0 is treated as 6, and
        /// with no grid the fallback is 120x122 cells, 6 per line.
        /// </summary>
        public override void Awake()
        {
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _mount = transform.GetComponent<PrefabMount>();
            var itemObj = _mount.GetGameObject("PetNewSkinSelectItem");
            var grid = (transform.Find("ScrollView/Grid")).GetComponent<UIGrid>();
            if (grid != null)
            {
                if (grid.maxPerLine == 0)
                {
                    _sv.ConfigScrollView(itemObj, ArrangeDirection.Horizontal, grid.cellWidth,grid.cellHeight, 0, 6, false);
                }
                else
                {
                    _sv.ConfigScrollView(itemObj, ArrangeDirection.Horizontal, grid.cellWidth,grid.cellHeight, 0, grid.maxPerLine, false);
                }
            }
            else
            {
                _sv.ConfigScrollView(itemObj, ArrangeDirection.Horizontal, 120, 122, 0, 6, false);
            }
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _selectButton = transform.Find("SelectButton").gameObject;
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Requires obj to be a PetNewSkinSelectInfo, because _info is dereferenced right after the
        /// cast; a null candidate list is shown as empty with the no-items label.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _selectList.Clear();
            _info = obj as PetNewSkinSelectInfo;

            List<PetSkinInfo> skins = _info.selectList;
            if (skins == null)
            {
                skins = new List<PetSkinInfo>();
            }
            // Sorts the caller's list in place. Skins with petUid 0 come first, and since
            // List.Sort is unstable, order inside each group is not kept.
            skins.Sort(ListSort);
            _noLabel.gameObject.SetActive(skins.Count <= 0);

            _infoList.Clear();
            for (int i = 0; i < skins.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = skins[i];
                // NORMAL_LINE marks a row as unselected; OnItemSelectEvent flips it to
                // HAS_SELECTED and back.
                info.type = HotfixCurrencyLoopBaseItem.ItemDefined.NORMAL_LINE;
                _infoList.Add(info);
            }
            _sv.Init(_infoList);
            _numLabel.text = string.Format(LangDefined.GetText("选择:{0}/{1}"), 0, _info.max);
        }

        /// <summary>
        /// Puts zero-petUid skins ahead of the others. Example: x.petUid 5 and y.petUid 0 returns
        /// 1, so x sorts after y. Two skins in the same group compare equal.
        /// </summary>
        private int ListSort(PetSkinInfo x, PetSkinInfo y)
        {
            if (x.petUid != 0u && y.petUid == 0u)
            {
                return 1;
            }
            if (x.petUid == 0u && y.petUid != 0u)
            {
                return -1;
            }
            return 0;
        }
        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Unsubscribes exactly what OnEnable subscribed, so the handlers are not doubled when the
        /// panel is shown again.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
            _sv.OnItemSelectEvent += OnItemSelectEvent;
        }

        /// <summary>
        /// Toggles the tapped row. An unselected row is added only while under the limit; a max of
        /// 0 means no limit. Example: max 3 with 3 chosen shows maxTips and leaves the fourth row
        /// unselected. Any row not in NORMAL_LINE is treated as selected and removed.
        /// </summary>
        private void OnItemSelectEvent(UnityEngine.GameObject go, bool arg2)
        {
            var comp = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (comp.panel is PetNewSkinSelectItem)
            {
                var item = comp.panel as PetNewSkinSelectItem;
                if (item.baseInfo.type == HotfixCurrencyLoopBaseItem.ItemDefined.NORMAL_LINE)
                {
                    if (_selectList.Count >= _info.max && _info.max != 0)
                    {
                        UIManager.ShowFloatTips(_info.maxTips, 1f);
                        return;
                    }
                    item.baseInfo.type = HotfixCurrencyLoopBaseItem.ItemDefined.HAS_SELECTED;
                    item.RefreshUI();
                    // Contains keeps a skin from entering the list twice.
                    if (!_selectList.Contains(item.petSkinInfo))
                    {
                        _selectList.Add(item.petSkinInfo);
                    }
                }
                else
                {
                    item.baseInfo.type = HotfixCurrencyLoopBaseItem.ItemDefined.NORMAL_LINE;
                    item.RefreshUI();
                    _selectList.Remove(item.petSkinInfo);
                }
            }
            // The counter is rewritten after every tap, including rejected ones, so it always
            // matches _selectList.Count.
            _numLabel.text = string.Format(LangDefined.GetText("选择:{0}/{1}"), _selectList.Count, _info.max);
        }

        /// <summary>
        /// An empty selection only shows a tip. Otherwise the callback and the hide happen either
        /// at once or, if any chosen skin has a nonzero petUid, only when the player accepts the
        /// alert.
        /// </summary>
        private void OnSelectClick(UnityEngine.GameObject go)
        {
            if (_selectList.Count <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选择装束"), 1f);
                return;
            }
            string name = string.Empty;
            int count = 0;
            // Counts chosen skins with a nonzero petUid. name is overwritten on each match, so the
            // alert names only the last one found, alongside the total count.
            for (int i = 0; i < _selectList.Count; i++)
            {
                PetSkinInfo p = _selectList[i];
                if (p.petUid != 0u)
                {
                    name = p.def.name;
                    count++;
                }
            }
            if (count > 0)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel",
                    string.Format(LangDefined.GetText("您选中的装束中,{0}*{1}正在使用中,确定选择其作为升级材料吗?"), name, count), (a) =>
                    {
                        if (_info.OnConfirm != null)
                        {
                            _info.OnConfirm.Invoke(_selectList);
                        }
                        UIManager.HideModule("PetNewSkinSelectPanel");
                    },null);
                return;
            }
            if (_info.OnConfirm != null)
            {
                _info.OnConfirm.Invoke(_selectList);
            }
            UIManager.HideModule("PetNewSkinSelectPanel");
        }

        public override void Start()
        {
        }
    }

    /// <summary>
    /// Input for PetNewSkinSelectPanel. selectList is sorted in place by Init, max of 0 disables
    /// the limit, maxTips is shown when the limit blocks a tap, and OnConfirm gets the selected
    /// skins.
    /// </summary>
    public class PetNewSkinSelectInfo
    {
        public List<PetSkinInfo> selectList;
        public System.Action<List<PetSkinInfo>> OnConfirm;

        public int max;

        public string maxTips = string.Empty;
    }
}
