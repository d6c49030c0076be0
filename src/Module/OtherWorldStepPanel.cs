/*
 * Builds a popup that reports the player's current standing in three sections: a changed crystal
 * yield, unclaimed box rewards, and pagoda sweep rewards. OtherWorldStepPanel hosts an
 * OtherWorldStep item and calls Init(true), so empty sections are hidden. The panel then reads
 * which sections stayed active and shrinks its background by fixed amounts. After resizing, it
 * resets the anchors of the collected widgets and asks OtherWorldManager for a step update.
 * OtherWorldStep fills each section from OtherWorldManager state and prize definitions, reusing
 * pooled icons per section.
 */
using Qingame;
using System.Collections.Generic;
using System;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using System.Reflection;
using Dalnoro.App.Mail;
using Dalnoro.App.Effect;
using Dalnoro.App.Quest;
using Dalnoro.App.Rank;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using System.Linq;
using Dalnoro.Module;
using Dalnoro.App.Chat;

namespace Dalnoro.Module
{
    public class OtherWorldStepPanel : IGameHotFixPanelInterface
    {
        Transform _pos;
        UIWidget _bgWidget;
        List<UIWidget> _widgets;
        OtherWorldStep _step;
        int _height;
        public override void Awake()
        {
            maskClickClose = false;
            _pos = transform.Find("Pos");
            _bgWidget = _pos.Find("BgWidget").GetComponent<UIWidget>();
            // Records the authored full height once in Awake, so every Init shrinks from the full
            // value rather than from a previous result.
            _height = _bgWidget.height;
            // GetComponentsInChildren also returns the widget on BgWidget itself. Together with
            // the close button added below, these are the widgets whose anchors are reset after a
            // resize.
            UIWidget[] widgets = _bgWidget.GetComponentsInChildren<UIWidget>();
            if (widgets != null && widgets.Length > 0)
            {
                _widgets = new List<UIWidget>(widgets);
            }
            else
            {
                _widgets = new List<UIWidget>();
            }
            _widgets.Add(_pos.Find("CloseButton").GetComponent<UIWidget>());
            // The step view runs as a hotfix item on the Group child, and its panel object is kept
            // as the OtherWorldStep that Init drives.
            var item = _pos.Find("Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(OtherWorldStep).Name);
            _step = item.panel as OtherWorldStep;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Init(true) hides empty sections, so the award, box and pagoda flags read below
            // reflect what will actually be shown.
            _step.Init(true);
            int h = _height;
            // Each hidden section removes a fixed height. Example: full height 600 with award and
            // pagoda hidden gives 600 − 70 − 150 = 380.
            if (!_step.award)
            {
                h -= 70;
            }
            if (!_step.box)
            {
                h -= 150;
            }
            if (!_step.pagoda)
            {
                h -= 150;
            }
            _bgWidget.height = h;
            // Places Pos at half the new height using integer division, for example y = 190 for a
            // height of 380.
            _pos.localPosition = new Vector3(0, h / 2, 0);
            for (int i = 0; i < _widgets.Count; i++)
            {
                UIWidget widget = _widgets[i];
                if (widget != null)
                {

                    // Anchors are reset after the height change so widgets attached to the
                    // background follow its new size.
                    widget.ResetAndUpdateAnchors();
                }
            }
            // Asks for a step update after the layout is done.
            OtherWorldManager.ReqStepUpdate();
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
    /// <summary>
    /// Fills the three sections of the step view from OtherWorldManager state. Each section owns
    /// its own icon cache, so the box and pagoda lists never share icons.
    /// </summary>
    public class OtherWorldStep : IGameHotFixItemInterface
    {
        GameObject _award;
        UILabel _awardLabel;
        UILabel _nextLabel;
        GameObject _box;
        UIScrollView _sv;
        UIGrid _grid;
        GameObject _pagoda;
        UIScrollView _pagodaSv;
        UIGrid _pagodaGrid;
          UILabel _pagodaLabel;
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        ListCache<CommonIcon> _pagodaIconList = new ListCache<CommonIcon>(null);
        UIGrid _group;
        /// <summary>
        /// These properties report whether each section's object is active, so they only mean
        /// something after Init has run.
        /// </summary>
        public bool award
        {
            get
            {
                return _award.activeSelf;
            }
        }
        public bool box
        {
            get
            {
                return _box.activeSelf;
            }
        }
        public bool pagoda
        {
            get
            {
                return _pagoda.activeSelf;
            }
        }
        public override void Awake()
        {
            _award = transform.Find("Award").gameObject;
            _awardLabel = _award.transform.Find("AwardLabel").GetComponent<UILabel>();
            _nextLabel = _awardLabel.transform.Find("NextLabel").GetComponent<UILabel>();

            _box = transform.Find("Box").gameObject;
            _sv = _box.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _pagoda = transform.Find("Pagoda").gameObject;
            _pagodaSv = _pagoda.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _pagodaGrid = _pagodaSv.transform.Find("Grid").GetComponent<UIGrid>();
            _pagodaLabel = _pagoda.transform.Find("PagodaLabel").GetComponent<UILabel>();

            _group = transform.GetComponent<UIGrid>();

        }

        /// <summary>
        /// isHide chooses what happens to an empty section: true hides it; false keeps it visible
        /// with its icons hidden. The award section does not depend on isHide; it shows only when
        /// the current yield differs from the stored yield, with both values in the labels.
        /// </summary>
        public void Init(bool isHide)
        {
            if (OtherWorldManager.currCoinYield == OtherWorldManager.coinYield)
            {
                _award.SetActive(false);
            }
            else
            {
                _award.SetActive(true);
                _awardLabel.text = string.Format(LangDefined.GetText("异界晶石产出:{0}"), OtherWorldManager.currCoinYield);
                _nextLabel.text = string.Format(LangDefined.GetText("{0}"), OtherWorldManager.coinYield);
            }
            int count = 0;
            // Counts won positions whose box this role has not yet taken. Example: three entries,
            // two of them won and one of those already taken, gives a count of 1.
            foreach (KeyValuePair<uint, OtherWorldPosInfo> info in OtherWorldManager.boxDict)
            {
                if (info.Value.isWin && !info.Value.IsGetBox(UserManager.roleId))
                {
                    count++;
                }
            }
            OtherWorldPrizeSubDefinition pDef = OtherWorldDefined.GetInstance().GetOnePrizeByTypeAndDifficulty(3, OtherWorldManager.difficultyId);
            // The box section is treated as empty when nothing is claimable or when no type-3
            // prize exists for the current difficulty.
            if (count == 0 || pDef == null)
            {
                if (isHide)
                {
                    _box.SetActive(false);
                }
                else
                {
                    _box.SetActive(true);
                    HideList(_iconList);
                }
            }
            else
            {
                _box.SetActive(true);
                RefresBox(count, pDef);
            }
            // When the pagoda has been swept, the section is filled from every type-4 prize whose
            // param1 matches the sweep level, and the label shows that level.
            if (OtherWorldManager.IsPagodaMopuped())
            {
                _pagoda.SetActive(true);
                List<OtherWorldPrizeSubDefinition> prizeDefs = OtherWorldDefined.GetInstance().GetPrizeListByTypeAndParam1(4, OtherWorldManager.pagodaMopupLevel);
                _pagodaLabel.text = string.Format(LangDefined.GetText("通天塔扫荡({0})"), OtherWorldManager.pagodaMopupLevel);
                RefresBox(prizeDefs);
            }
            else
            {
                if (isHide)
                {
                    _pagoda.SetActive(false);
                }
                else
                {
                    _pagoda.SetActive(true);
                    HideList(_pagodaIconList);
                }
            }
            // The Group object is laid out again only if it carries a UIGrid, so visibility
            // changes in the sections take effect in its layout.
            if (_group != null)
            {
                _group.Reposition();
            }
        }
        /// <summary>
        /// Multiplies each award count by the number of claimable boxes. Example: an award of 5
        /// with 3 boxes shows 15. Icons past the award count are hidden, and the scroll view is
        /// reset to its start.
        /// </summary>
        private void RefresBox(int num, OtherWorldPrizeSubDefinition pDef)
        {
            ActivityItemList lists = pDef.award;
            for (int i = 0; i < lists.list.Count; i++)
            {
                AwardInfoDefinition aDef = lists.list[i];
                CommonIcon icon;
                if (i >= _iconList.Count)
                {
                    CommonIcon item = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(item);
                }
                icon = _iconList[i];
                icon.gameObject.SetActive(true);
                icon.SetSize(90, 90);
                UIUtil.UpdateIconShow(icon, aDef.id, aDef.type, aDef.count * num, false, icon.gameObject);
            }
            List<CommonIcon> icons = _iconList.GetList();
            for (int i = lists.list.Count; i < icons.Count; i++)
            {
                CommonIcon item = icons[i];
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
            _grid.Reposition();
            _sv.ResetPosition();
        }
        private void RefresBox(List<OtherWorldPrizeSubDefinition> defList)
        {
            // Merges awards across all matching definitions by type and id, keeping the order of
            // first appearance. Example: two definitions that each give 10 of the same item become
            // one icon showing 20.
            List<ItemGetInfo> awards = new List<ItemGetInfo>();
            for (int i = 0; i < defList.Count; i++)
            {
                ActivityItemList lists = defList[i].award;
                for (int j = 0; j < lists.list.Count; j++)
                {
                    AwardInfoDefinition aDef = lists.list[j];
                    ItemGetInfo info = awards.Find(p =>
                   {
                       return p.type == aDef.type && p.id == aDef.id;
                   });
                    if (info == null)
                    {
                        info = new ItemGetInfo();
                        info.type = aDef.type;
                        info.id = aDef.id;
                        awards.Add(info);
                    }
                    info.count += aDef.count;
                }
            }
            // Same reuse-by-index pattern as the box list, but on the pagoda cache and grid, so
            // the two sections never exchange icons.
            for (int i = 0; i < awards.Count; i++)
            {
                ItemGetInfo info = awards[i];
                CommonIcon icon;
                if (i >= _pagodaIconList.Count)
                {
                    CommonIcon item = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddComponent(_pagodaGrid.gameObject);
                    _pagodaIconList.Add(item);
                }
                icon = _pagodaIconList[i];
                icon.gameObject.SetActive(true);
                icon.SetSize(90, 90);
                UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject);
            }
            List<CommonIcon> iconList = _pagodaIconList.GetList();
            for (int i = awards.Count; i < iconList.Count; i++)
            {
                CommonIcon item = iconList[i];
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
            _pagodaGrid.Reposition();
            _pagodaSv.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Hides every cached icon but leaves them in the cache, so a section shown empty can
        /// refill later without new pool calls.
        /// </summary>
        void HideList(ListCache<CommonIcon> iconList)
        {
            List<CommonIcon> icons = iconList.GetList();
            for (int i = 0; i < icons.Count; i++)
            {
                CommonIcon item = icons[i];
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Passes the disable on to both section caches.
        /// </summary>
        public override void OnDisable()
        {
            _iconList.OnDisable();
            _pagodaIconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
