/*
 * Lets the player pick one hero to add to a roster in one of two modes, chosen by the byte passed
 * to Init: SnowZonePanel.ModeType_Snow uses SnowZoneManager, and any other value uses
 * SandGreenManager. The panel builds one item per entry of the chosen manager's addHeroList,
 * reusing pooled items by index. A click on an item sends ReqSetRandom(1, uid) to that manager.
 * The panel listens to OnSetRandom on both managers and hides itself when either fires. If the
 * roster has already reached heroPool, Init hides the panel before building anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// One selectable hero row; its display and click target depend on the mode byte given to Init.
    /// </summary>
    public class SnowZoneAddHeroItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _fightLabel;
        private CommonIcon _icon;

        private GameObject _selectButton;
        private HeroPathHeroInfo _info;
        /// <summary>
        /// Compared only against SnowZonePanel.ModeType_Snow; every other value is treated as the
        /// SandGreen mode.
        /// </summary>
        private byte _uiType;

        public override void Awake()
        {
            _fightLabel = base.transform.Find("FightLabel").GetComponent<UILabel>();
            _selectButton = base.transform.Find("SelectButton").gameObject;
            this._nameLabel = base.transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public void Init(HeroPathHeroInfo info, byte uiType)
        {
            _info = info;
            _uiType = uiType;
            // The icon component is created once per row and then reused, because pooled rows get
            // Init again when the panel reopens.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(base.transform.Find("Icon").gameObject);
            }
            _icon.Init(_info.info);
            if (_uiType == SnowZonePanel.ModeType_Snow)
            {
                // The fight value comes from the manager of the current mode, so one hero can show
                // different numbers in the two modes.
                this._fightLabel.text = SnowZoneManager.GetFight(_info).ToString();
            }
            else
            {
                this._fightLabel.text = SandGreenManager.GetFight(_info).ToString();
            }
            this._nameLabel.text = UnitDefined.GetInstance().GetUnitName(_info.info.unitId);
            // The hero's level is shown as the icon's number label.
            _icon.numLabel = _info.info.level.ToString();
            _icon.SetCommonLabel(true);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The click handler is added in OnEnable and removed here, so a pooled row that is
            // hidden and shown again holds exactly one subscription.
            UIEventListener.Get(_selectButton).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_selectButton).onClick += OnItemClick;
        }

        private void OnItemClick(GameObject go)
        {
            if (_uiType == SnowZonePanel.ModeType_Snow)
            {
                // Only sends the request with the hero's uid; the panel closes when the manager
                // raises OnSetRandom.
                SnowZoneManager.ReqSetRandom(1, _info.info.uid);
            }
            else
            {
                SandGreenManager.ReqSetRandom(1, _info.info.uid);
            }
        }

        public override void Start()
        {
        }
    }

    public class SnowZoneAddHeroPanel : IGameHotFixPanelInterface
    {
        private byte _uiType;
        /// <summary>
        /// Holds the row prefab taken from PrefabMount. In the typeof and as expressions below,
        /// this same name still resolves to the SnowZoneAddHeroItem class, because those are type
        /// contexts.
        /// </summary>
        private GameObject SnowZoneAddHeroItem;

        private List<SnowZoneAddHeroItem> _itemList = new List<SnowZoneAddHeroItem>();

        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _prefabMount;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            SnowZoneAddHeroItem = _prefabMount.GetGameObject("SnowZoneAddHeroItem");
            _sv = base.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-byte argument does nothing, so the rows from the previous Init stay as they
            // were.
            if (obj is byte)
            {
                _uiType = (byte)obj;

                if (_uiType == SnowZonePanel.ModeType_Snow)
                {
                    // Once the roster count reaches heroPool, the panel hides itself and returns
                    // before any rows are built or hidden.
                    if (SnowZoneManager.heroList.Count >= SnowZoneManager.heroPool)
                    {
                        UIManager.HideModule("SnowZoneAddHeroPanel",true);
                        return;
                    }
                    for (int i = 0; i < SnowZoneManager.addHeroList.Count; i++)
                    {
                        var res = GetItem(i);
                        res.Init(SnowZoneManager.addHeroList[i], _uiType);
                    }
                    // Hides pooled rows past the current list. For example, with 5 pooled rows and
                    // 3 heroes, rows 3 and 4 are deactivated.
                    for (int i = SnowZoneManager.addHeroList.Count; i < _itemList.Count; i++)
                    {
                        _itemList[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (SandGreenManager.heroList.Count >= SandGreenManager.heroPool)
                    {
                        UIManager.HideModule("SnowZoneAddHeroPanel", true);
                        return;
                    }
                    for (int i = 0; i < SandGreenManager.addHeroList.Count; i++)
                    {
                        var res = GetItem(i);
                        res.Init(SandGreenManager.addHeroList[i], _uiType);
                    }
                    for (int i = SandGreenManager.addHeroList.Count; i < _itemList.Count; i++)
                    {
                        _itemList[i].gameObject.SetActive(false);
                    }
                }

                // Re-lays out the grid after rows were shown or hidden, then moves the scroll view
                // back to its start.
                _grid.Reposition();
                _sv.ResetPosition();
            }
        }

        /// <summary>
        /// Index i below the pool size reuses and reactivates that row. Otherwise the prefab is
        /// instantiated under the grid and appended to the pool. Callers ask for indexes in
        /// ascending order from 0, so a new row always lands at index i.
        /// </summary>
        private SnowZoneAddHeroItem GetItem(int i)
        {
            SnowZoneAddHeroItem res = null;
            if (i < _itemList.Count)
            {
                res = _itemList[i];
                res.gameObject.SetActive(true);
            }
            else
            {
                HotfixItem item = NGUITools.AddChild(_grid.gameObject, SnowZoneAddHeroItem).GetComponent<HotfixItem>();
                // The hotfix behaviour is bound by class name only when the instantiated
                // HotfixItem has no panel yet.
                if (item.panel == null)
                {
                    item.InitWithHotfixName(typeof(SnowZoneAddHeroItem).Name);
                }
                res = item.panel as SnowZoneAddHeroItem;
                _itemList.Add(res);
            }
            return res;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        private void OnSetRandom(byte obj)
        {
            // The byte argument is ignored; any OnSetRandom from either manager closes the panel.
            UIManager.HideModule("SnowZoneAddHeroPanel", true);
        }

        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            SnowZoneManager.OnSetRandom -= OnSetRandom;
            SandGreenManager.OnSetRandom -= OnSetRandom;
        }

        public override void OnEnable()
        {
            // Both managers are subscribed because the mode is known only in Init; OnDisable
            // removes both subscriptions again.
            SnowZoneManager.OnSetRandom += OnSetRandom;
            SandGreenManager.OnSetRandom += OnSetRandom;
        }

        public override void Start()
        {
        }
    }
}
