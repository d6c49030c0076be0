/*
 * Builds a two-part panel from the current mode's hero list: living heroes fill reply items in the
 * main grid, and dead heroes fill grayed, selectable icons in the revive grid. Init walks
 * SnowZoneManager or SandGreenManager depending on the mode byte and reuses pooled rows by index,
 * hiding leftovers. It then repositions both grids and shows the treat percentage. Button and
 * manager-event handlers are attached in OnEnable and removed in OnDisable. The revive button maps
 * the selected icon back to its hero through parallel lists.
 */
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module {
    /// <summary>
    /// 雪区，继续战斗面板
    /// </summary>
    public class SnowZoneReplyPanel : IGameHotFixPanelInterface {
        /// <summary>
        /// Pool of living-hero rows, reused across Init calls; only the first _heroCount entries
        /// are active.
        /// </summary>
        List<SnowZoneReplyItem> _itemList = new List<SnowZoneReplyItem>();
        /// <summary>
        /// Pool of dead-hero icons; only the first _dieCount entries are active, and each index
        /// matches the same index in _infoList.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// Holds only dead heroes, in the order their icons were filled, so an icon's index in
        /// _iconList finds its hero here.
        /// </summary>
        List<HeroPathHeroInfo> _infoList = new List<HeroPathHeroInfo>();

        GameObject SnowZoneReplyItem;

        UIScrollView _sv;
        UIGrid _grid;

        UIScrollView _reviveSv;
        UIGrid _reviveGrid;

        UILabel _numLabel;
        GameObject _replyButton;
        GameObject _reviveButton;

        PrefabMount _prefabMount;
        CommonIcon _selectIcon;

        /// <summary>
        /// Counts of living and dead heroes placed during the current Init; they serve as the next
        /// free slot in each pool.
        /// </summary>
        int _heroCount;
        int _dieCount;

        /// <summary>
        /// Keeps its value when Init gets no byte, so a resumed panel stays in the last mode.
        /// </summary>
        byte _uiType = SnowZonePanel.ModeType_Snow;

        public override void Awake() {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            SnowZoneReplyItem = _prefabMount.GetGameObject("SnowZoneReplyItem");
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _replyButton = transform.Find("ReplyButton").gameObject;
            _reviveSv = transform.Find("ReviveScrollView").GetComponent<UIScrollView>();
            _reviveGrid = _reviveSv.transform.Find("Grid").GetComponent<UIGrid>();
            _reviveButton = transform.Find("ReviveButton").gameObject;
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false) {
            _heroCount = 0;
            _dieCount = 0;
            _infoList.Clear();
            // A byte argument picks the mode; ModeType_Snow reads SnowZoneManager, and any other
            // value reads SandGreenManager.
            if(obj is byte) {
                _uiType = (byte)obj;
            }

            if(_uiType == SnowZonePanel.ModeType_Snow) {
                for(int i = 0; i < SnowZoneManager.heroList.Count; i++) {
                    var info = SnowZoneManager.heroList[i];
                    HandleHeroInfo(info);
                }
            } else {
                for(int i = 0; i < SandGreenManager.heroList.Count; i++) {
                    var info = SandGreenManager.heroList[i];
                    HandleHeroInfo(info);
                }
            }

            // Hides pooled entries past this refresh's counts; for example, 5 cached icons and 2
            // dead heroes hide icons 2 to 4.
            for(int i = _dieCount; i < _iconList.Count; i++) {
                _iconList[i].gameObject.SetActive(false);
            }

            for(int i = _heroCount; i < _itemList.Count; i++) {
                _itemList[i].gameObject.SetActive(false);
            }

            // Grids are repositioned only after hidden entries are turned off, so the layout skips
            // them.
            _grid.Reposition();
            _sv.ResetPosition();

            _reviveGrid.Reposition();
            _reviveSv.ResetPosition();

            RefreshNum();
        }

        void HandleHeroInfo(HeroPathHeroInfo heroInfo) {
            if(heroInfo.isDie) {
                CommonIcon item = null;
                // Reuses the icon at the next free slot if one exists; otherwise a new icon is
                // added under the revive grid and appended to the pool.
                if(_dieCount < _iconList.Count) {
                    item = _iconList[_dieCount];
                    item.gameObject.SetActive(true);
                } else {
                    item = GameObjectPoolManager.iconCache.AddComponent(_reviveGrid.gameObject);
                    _iconList.Add(item);
                }
                // This runs on reused icons too, so the drag component is added only when
                // missing.
                if(item.GetComponent<UIDragScrollView>() == null)
                    item.AddComponent<UIDragScrollView>();
                item.isTrigger = true;
                // Removing the handler before adding it keeps a reused icon from firing
                // OnItemClick twice per click.
                UIEventListener.Get(item.gameObject).onClick -= this.OnItemClick;
                UIEventListener.Get(item.gameObject).onClick += this.OnItemClick;

                item.Init(heroInfo.info);
                item.nameLabel = heroInfo.info.level.ToString();
                item.SetCommonLabel(true);
                item.SetGray(true);
                item.isSelect = false;

                // Must run in step with the _iconList slot just filled, or OnReviveClick would
                // pick the wrong hero.
                _infoList.Add(heroInfo);
                _dieCount++;
                return;
            }

            SnowZoneReplyItem replyItem = null;
            if(_heroCount < _itemList.Count) {
                replyItem = _itemList[_heroCount];
                replyItem.gameObject.SetActive(true);
            } else {
                // A new row is instantiated from the mounted prefab, and its hotfix panel is
                // created by type name only if the prefab has none yet.
                var hotfix = NGUITools.AddChild(_grid.gameObject, SnowZoneReplyItem).GetComponent<HotfixItem>();
                if(hotfix.panel == null) {
                    hotfix.InitWithHotfixName(typeof(SnowZoneReplyItem).Name);
                }
                replyItem = hotfix.panel as SnowZoneReplyItem;
                _itemList.Add(replyItem);
            }
            replyItem.Init(heroInfo);
            _heroCount++;
        }

        /// <summary>
        /// Shows the level definition's treat value as a percentage, using 0.5 when no definition
        /// is found or its treat is 0, which shows "50%".
        /// </summary>
        void RefreshNum() {
            SnowZoneDefinition def;
            if(_uiType == SnowZonePanel.ModeType_Snow) {
                def = SnowZoneDefined.GetInstance().GetDef(SnowZoneManager.levelId, false);
            } else {
                def = SnowZoneDefined.GetInstance().GetDef(SandGreenManager.levelId , true);
            }
            float treat = 0.5f;
            if(def != null && def.treat != 0) {
                treat = def.treat;
            }
            _numLabel.text = (treat * 100).ToString() + "%";
        }

        /// <summary>
        /// Keeps a single selection: the previous icon is cleared before the clicked one is marked.
        /// </summary>
        void OnItemClick(GameObject go) {
            if(_selectIcon != null) {
                _selectIcon.isSelect = false;
            }
            _selectIcon = go.GetComponent<CommonIcon>();
            _selectIcon.isSelect = true;
        }

        public override void OnClose(GameObject button = null) {

        }

        public override void OnDestory() {

        }

        /// <summary>
        /// Clears the selection and removes every handler that OnEnable attached, so repeated
        /// enable cycles do not stack handlers.
        /// </summary>
        public override void OnDisable() {
            _selectIcon = null;
            UIEventListener.Get(_replyButton).onClick -= this.OnReplyClick;
            UIEventListener.Get(_reviveButton).onClick -= this.OnReviveClick;
            SnowZoneManager.OnSetRandom -= OnSetRandom;
            _iconList.OnDisable();
        }

        public override void OnEnable() {
            UIEventListener.Get(_replyButton).onClick += this.OnReplyClick;
            UIEventListener.Get(_reviveButton).onClick += this.OnReviveClick;
            SnowZoneManager.OnSetRandom += OnSetRandom;
        }

        /// <summary>
        /// Any OnSetRandom from SnowZoneManager hides this panel, whatever the type argument is.
        /// </summary>
        void OnSetRandom(byte type) {
            UIManager.HideModule("SnowZoneReplyPanel" , true);
        }

        /// <summary>
        /// Without a selected icon, a float tip is shown and no request is sent.
        /// </summary>
        void OnReviveClick(GameObject go) {
            if(_selectIcon == null) {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择要复活的英雄") , 1);
                return;
            }

            // No request is sent if the icon is no longer in the pool or has no matching hero
            // entry.
            int index =_iconList.IndexOf(_selectIcon);
            if(index != -1 && index < _infoList.Count) {
                if(_uiType == SnowZonePanel.ModeType_Snow) {
                    SnowZoneManager.ReqSetRandom(2 , _infoList[index].info.uid);
                } else {
                    SandGreenManager.ReqSetRandom(2 , _infoList[index].info.uid , 0);
                }
            }
        }

        /// <summary>
        /// Sends the request only when at least one living hero was placed in the last Init, with
        /// uid 0.
        /// </summary>
        void OnReplyClick(GameObject go) {
            if(_heroCount > 0) {
                if(_uiType == SnowZonePanel.ModeType_Snow) {
                    SnowZoneManager.ReqSetRandom(2 , 0);
                } else {
                    SandGreenManager.ReqSetRandom(2 , 0 , 0);
                }
            }
        }

        public override void Start() {

        }

    }
}
