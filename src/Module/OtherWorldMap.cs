/*
 * Lays out and refreshes an NGUI grid map of cells, plus start, pagoda and boss markers, elite and
 * skill-box markers, player badges, fight markers and tips. The constructor finds the child
 * transforms and wraps the existing children as pools, keeping one object of each kind as a
 * template for cloning more. Init must run before the refresh methods, because they read the map
 * definition and the x→y cell index it fills. Init places every cell, then calls RefreshUser,
 * MoveLook, RefreshFight and RefreshTips in that order. Later pushes go through RefreshUser,
 * RefreshFight, RefreshTips and OnStatusPush. SetScale zooms the map around the visible centre.
 */
using Qingame;
using Qingame.Sproto;
using System;
using System.Timers;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Mount;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    /// <summary>
    /// Owns no MonoBehaviour lifecycle of its own, so the caller must forward OnEnable and
    /// OnDisable and call Init again each time the map definition changes.
    /// </summary>
    public class OtherWorldMap
    {
        /// <summary>
        /// Wired to a cell's click listener only if it is set before Init runs, because Init
        /// attaches OnItemClick only while this is non-null.
        /// </summary>
        public Action<OtherWorldMapItem> OnClickBack;

        /// <summary>
        /// Grid cell the local player stands on. Init clears it, and RefreshUser sets it from the
        /// player's box; the SetDirection overloads do nothing while it is null.
        /// </summary>
        public OtherWorldMapItem currItem;

        /// <summary>
        /// 地图item
        /// </summary>
        private GameObject OtherWorldMapItem;

        /// <summary>
        /// 我的徽章
        /// </summary>
        public Transform myBadge
        {
            get
            {
                if (_badgeList != null && _badgeList.Count > 0)
                {
                    return _badgeList[0].tf;
                }
                return null;
            }
        }

        private OtherWorldMoveTween _moveTween;
        /// <summary>
        /// 移动控制
        /// </summary>
        public OtherWorldMoveTween moveTween
        {
            get { return _moveTween; }
        }


        /// <summary>
        /// Templates cloned by GetEliteItem, GetBoxItem and RefreshUser when a pool runs out. The
        /// elite and box templates are the first existing children; the badge template is a hidden
        /// copy made in the constructor.
        /// </summary>
        private GameObject OtherWorldMapEliteItem;
        private GameObject OtherWorldMapBoxItem;
        private GameObject OtherWorldMapBadgeItem;

        /// <summary>
        /// 初始节点
        /// </summary>
        private OtherWorldMapSpecialItem _start;
        /// <summary>
        /// 通天塔节点
        /// </summary>
        private OtherWorldMapSpecialItem _pagoda;
        /// <summary>
        /// boss节点
        /// </summary>
        private OtherWorldMapSpecialItem _boss;

        /// <summary>
        /// Pool of grid cells in creation order. Entries are reused by index on every Init, so a
        /// map with fewer points leaves the tail hidden rather than destroyed.
        /// </summary>
        private List<OtherWorldMapItem> _list = new List<OtherWorldMapItem>();
        /// <summary>
        /// Index of the cells in use, keyed by column x and then row y. It is rebuilt on each Init,
        /// and a later point at the same (x, y) replaces an earlier one.
        /// </summary>
        private Dictionary<int, Dictionary<int, OtherWorldMapItem>> _itemDict = new Dictionary<int, Dictionary<int, OtherWorldMapItem>>();
        private List<OtherWorldMapEliteItem> _eliteList = new List<OtherWorldMapEliteItem>();
        private List<OtherWorldMapEliteItem> _boxList = new List<OtherWorldMapEliteItem>();
        private List<OtherWorldMapBadgeItem> _badgeList = new List<OtherWorldMapBadgeItem>();
        private List<OtherWorldFightItem> _fightList = new List<OtherWorldFightItem>();
        private List<OtherWorldTipsItem> _tipsList = new List<OtherWorldTipsItem>();

        /// <summary>
        /// Returns null both when the column is missing and when the row is missing, because
        /// TryGetValue leaves item at its default.
        /// </summary>
        public OtherWorldMapItem GetItem(int x, int y)
        {
            Dictionary<int, OtherWorldMapItem> column;
            if (_itemDict.TryGetValue(x, out column))
            {
                OtherWorldMapItem item;
                column.TryGetValue(y, out item);
                return item;
            }
            return null;
        }

        #region tf、点、缩放、中心
        /// <summary>
        /// Grid spacing in local UI units: x_length is the step per column and y_length the step
        /// per row. With the default -100 the rows run downward.
        /// </summary>
        public int tex_width = 100;
        public int tex_height = 100;
        public int x_length = 100;
        public int y_length = -100;
        /// <summary>
        /// Shear factor for the small-map layout. Each row shifts its x by y * tan_const, so the
        /// rows lean instead of stacking straight up.
        /// </summary>
        public double tan_const = 0.26794999837875366;

        private Transform _tf;
        public Transform tf
        {
            get { return _tf; }
        }

        private Transform _point;

        private TextureMount _mount;

        private Transform _centre;
        /// <summary>
        /// Before returning, moves Centre to the scroll panel's clip offset divided by the current
        /// zoom, so that Centre marks the middle of the visible area in Scale's local space.
        /// </summary>
        public Transform centre
        {
            get
            {
                if (_sv != null)
                {
                    UIPanel panel = _sv.GetComponent<UIPanel>();
                    _centre.transform.localPosition = panel.clipOffset / _scale.localScale.x;
                }
                return _centre;
            }
        }

        private Transform _group;
        public Transform group
        {
            get { return _group; }
        }


        private Transform _scale;
        public Transform scale
        {
            get { return _scale; }
        }

        /// <summary>
        /// 地图滚动控制
        /// </summary>
        private UIScrollView _sv;
        #endregion

        #region 精英点
        private Transform _elite;
        private Transform _box;
        #endregion

        #region 徽章
        private Transform _badge;
        #endregion

        #region 操作面板
        private Transform _panelTf;
        private Transform _panelSize;

        public bool isSmallMap = true;

        #endregion



        /// <summary>
        /// Expects children named Scale, Scale/Centre, Scale/Group and Group/Point, and Point needs
        /// at least one child because child 0 becomes the cell template. Container, Elite, Box and
        /// Panel are optional. If Elite or Box exists it must have a child to act as a template.
        /// </summary>
        public OtherWorldMap(Transform tf, int tex_width, int tex_height, int x_length, int y_length, bool isSmallMap = true)
        {
            _tf = tf;
            _panel = _tf.GetComponent<UIPanel>();

            this.tex_width = tex_width;
            this.tex_height = tex_height;
            this.x_length = x_length;
            this.y_length = y_length;
            this.isSmallMap = isSmallMap;

            _mount = _tf.GetComponent<TextureMount>();
            _sv = _tf.GetComponent<UIScrollView>();
            _scale = _tf.Find("Scale");
            _centre = _scale.transform.Find("Centre");
            _group = _scale.transform.Find("Group");
            
            Transform containerTf = _group.Find("Container");
            if (containerTf != null)
            {
                _container = containerTf.GetComponent<UIWidget>();
            }

            _point = _group.Find("Point");
            // Each existing child of Point becomes a pooled cell whose index is its child order.
            for (int i = 0, length = _point.childCount; i < length; i++)
            {
                OtherWorldMapItem item = new OtherWorldMapItem(_point.GetChild(i), _mount, tex_width, tex_height, i);
                _list.Add(item);
            }
            OtherWorldMapItem = _list[0].tf.gameObject;

            _elite = _group.Find("Elite");
            if (_elite != null)
            {
                for (int i = 0, length = _elite.childCount; i < length; i++)
                {
                    OtherWorldMapEliteItem item = new OtherWorldMapEliteItem(_elite.GetChild(i));
                    _eliteList.Add(item);
                }
                OtherWorldMapEliteItem = _eliteList[0].tf.gameObject;
            }

            _box = _group.Find("Box");
            if (_box)
            {
                for (int i = 0, length = _box.childCount; i < length; i++)
                {
                    OtherWorldMapEliteItem item = new OtherWorldMapEliteItem(_box.GetChild(i));
                    _boxList.Add(item);
                }
                OtherWorldMapBoxItem = _boxList[0].tf.gameObject;
            }

            _panelTf = _group.Find("Panel");
            if (_panelTf != null)
            {
                UIPanel panel = _panelTf.GetComponent<UIPanel>();
                if (panel != null)
                {
                    // Raises the overlay panel's draw order relative to its parent so badges,
                    // fights and tips render above the grid cells.
                    panel.addOrder = 3;
                }

                _panelSize = _panelTf.Find("Size");
                if (_panelSize != null)
                {
                    Transform myBadgeTf = _panelSize.Find("MyBadge");
                    if (myBadgeTf != null)
                    {
                        // The MyBadge child is always entry 0 of _badgeList. myBadge, RefreshUser
                        // and the move tween rely on that slot being the local player.
                        OtherWorldMapBadgeItem my = new OtherWorldMapBadgeItem(myBadgeTf);
                        _badgeList.Add(my);


                        _badge = _panelSize.Find("Badge");

                        // The tween drives the local badge's TweenPosition. It gets a
                        // back-reference to the map only when the map has a scroll view.
                        _moveTween = new OtherWorldMoveTween(my.tf.GetComponent<TweenPosition>(), my);
                        if (_sv != null)
                        {
                            _moveTween.map = this;
                        }


                        for (int i = 0, length = _badge.childCount; i < length; i++)
                        {
                            // The first child is copied once under Size and hidden, giving a
                            // template for RefreshUser to clone. Every original child is still
                            // wrapped and pooled.
                            if (OtherWorldMapBadgeItem == null)
                            {
                                OtherWorldMapBadgeItem = NGUITools.AddChild(_panelSize.gameObject, _badge.GetChild(i).gameObject);
                                OtherWorldMapBadgeItem.gameObject.SetActive(false);
                            }
                            OtherWorldMapBadgeItem item = new OtherWorldMapBadgeItem(_badge.GetChild(i));
                            _badgeList.Add(item);
                        }
                    }

                    _fight = _panelSize.Find("Fight");
                    if (_fight != null)
                    {
                        for (int i = 0, length = _fight.childCount; i < length; i++)
                        {
                            if (OtherWorldFightItem == null)
                            {
                                // Same template-then-pool pattern as the badges: one hidden copy
                                // serves later clones, and each existing child becomes a pooled
                                // fight marker.
                                OtherWorldFightItem = NGUITools.AddChild(_panelSize.gameObject, _fight.GetChild(i).gameObject);
                                OtherWorldFightItem.gameObject.SetActive(false);
                            }
                            OtherWorldFightItem item = new OtherWorldFightItem(_fight.GetChild(i));
                            _fightList.Add(item);
                        }
                    }

                    _tips = _panelSize.Find("Tips");
                    if (_tips != null)
                    {
                        for (int i = 0, length = _tips.childCount; i < length; i++)
                        {
                            if (OtherWorldTipsItem == null)
                            {
                                // Tips follow the same scheme: one hidden copy of the first child
                                // becomes the clone template for GetTipsItem.
                                OtherWorldTipsItem = NGUITools.AddChild(_panelSize.gameObject, _tips.GetChild(i).gameObject);
                                OtherWorldTipsItem.gameObject.SetActive(false);
                            }
                            OtherWorldTipsItem item = new OtherWorldTipsItem(_tips.GetChild(i));
                            _tipsList.Add(item);
                        }
                    }
                }
            }


            // Start, pagoda and boss are each one shared marker. Every grid point of that type is
            // added to the marker's itemList in Init, and GetItem(def) returns the marker's
            // transform for any such point.
            _start = new OtherWorldMapSpecialItem(_group.transform.Find("Start"));
            _pagoda = new OtherWorldMapSpecialItem(_group.transform.Find("Pagoda"));
            _boss = new OtherWorldMapSpecialItem(_group.transform.Find("Boss"));

            if (_panel != null)
            {
                Vector2 viewSize = _panel.GetViewSize();
                // Top-left corner of the panel's view, in the parent's space: for a view of
                // 800×600 at origin this gives (-400, 300, 0).
                _containerInitial = new Vector3(_tf.localPosition.x - viewSize.x/2, _tf.localPosition.y + viewSize.y/2, 0);
            }

        }

        private OtherWorldMapDefinition _mapDef;

        /// <summary>
        /// True only when a move tween exists and reports it is still running; a map built without
        /// MyBadge never counts as tweening.
        /// </summary>
        public bool isTween
        {
            get
            {
                if (_moveTween == null)
                {
                    return false;
                }
                if (_moveTween.isTween == false)
                {
                    return false;
                }
                return true;
            }
        }

        #region 战斗
        private Transform _fight;
        private GameObject OtherWorldFightItem;
        #endregion

        #region tips
        private Transform _tips;
        private GameObject OtherWorldTipsItem;
        #endregion

        #region 容器
        private Vector3 _containerInitial;
        /// <summary>
        /// 初始位置
        /// </summary>
        public Vector3 containerInitial
        {
            get { return _containerInitial; }
        }

        private UIWidget _container;
        /// <summary>
        /// 容器
        /// </summary>
        public UIWidget container
        {
            get { return _container; }
        }

        private UIPanel _panel;
        #endregion


        /// <summary>
        /// Rebuilds the whole map from mapDef. Cells are positioned and indexed, special and
        /// elite/box markers are assigned, and unused pooled objects are hidden. Badges, scroll
        /// position, fight markers and tips are then refreshed in that order.
        /// </summary>
        public void Init(OtherWorldMapDefinition mapDef, uint currBoxId = 0)
        {
            // Clears the group offset left by SetScale, and resets both overlay transforms to unit
            // scale so the overlay starts unzoomed.
            _group.transform.localPosition = Vector3.zero;
            if (_panelTf != null)
            {
                _panelTf.localScale = Vector3.one;
            }
            if (_panelSize != null)
            {
                _panelSize.localScale = Vector3.one;
            }

            _mapDef = mapDef;

            #region 轴初始位置
            // Container sizing for the diamond layout. With xCount 8, yCount 5, x_length 100 and
            // y_length -100, the height is 650 + 200 = 850, the width is 650 + 200 = 850, and the
            // x offset is -250 - 100 = -350.
            if (!isSmallMap)
            {
                float size_v2_y0 = -(mapDef.xCount / 2f * y_length + mapDef.yCount / 2f * y_length);
                float size_v2_x1 = mapDef.xCount / 2f * x_length + mapDef.yCount / 2f * x_length;
                float size_v2_x = -(mapDef.yCount / 2f * x_length);
                if (_container != null)
                {
                    _container.height = (int)(size_v2_y0 + 200);
                    _container.width = (int)(size_v2_x1 + 200);
                    _container.transform.localPosition = new Vector3(size_v2_x - 100, 150);
                }
            }
            else
            {
                // Container sizing for the sheared layout. With yCount 5, xCount 8, x_length 100
                // and y_length -100: size_y0 = 500, size_x ≈ -134, width = (int)(934 + 200) =
                // 1133, height = 700. This widens the box to fit the lean of the rows.
                float size_y0 = -(mapDef.yCount * y_length);
                float size_x = -(float)(size_y0 * tan_const);
                float size_x1 = mapDef.xCount * x_length - size_x;
                if (_container != null)
                {
                    _container.height = (int)(size_y0 + 200);
                    _container.width = (int)(size_x1 + 200);
                    _container.transform.localPosition = new Vector3(size_x - 100, 150);
                }
            }
            #endregion
            currItem = null;

            #region 重置节点
            _start.itemList.Clear();
            _pagoda.itemList.Clear();
            _boss.itemList.Clear();
            foreach (var subitem in _itemDict)
            {
                foreach (var item in subitem.Value)
                {
                    // Only cells that were indexed by the previous Init get isUsed cleared here;
                    // the hiding loop after the main loop reads isUsed on every pooled cell.
                    item.Value.isUsed = false;
                }
            }
            _itemDict.Clear();
            #endregion

            Dictionary<int, OtherWorldMapItem> column = null;
            int currx = 0;
            int eliteCount = 0;
            int boxCount = 0;
            List<OtherWorldMapItem> midList = new List<OtherWorldMapItem>();

            #region 刷新控件
            for (int i = 0; i < _mapDef.data.posList.Count; i++)
            {
                OtherWorldMapPosDefinition def = _mapDef.data.posList[i];


                #region OtherWorldMapItem赋值
                OtherWorldMapItem map = null;
                // Reuses pooled cells by position in posList, cloning the cell template under
                // Point only when the map has more points than the pool.
                if (i < _list.Count)
                {
                    map = _list[i];
                }
                else
                {
                    map = new OtherWorldMapItem(NGUITools.AddChild(_point.gameObject, OtherWorldMapItem).transform, _mount, tex_width, tex_height, _list.Count);
                    _list.Add(map);
                }

                if (OnClickBack != null && map.click != null)
                {
                    // Removing before adding keeps exactly one OnItemClick handler per cell across
                    // repeated Init calls. The parameter is read back in OnItemClick.
                    UIEventListener.Get(map.click.gameObject).onClick -= OnItemClick;
                    UIEventListener.Get(map.click.gameObject).onClick += OnItemClick;
                    UIEventListener.Get(map.click.gameObject).parameter = map;
                }
                map.Init(def, GetStatus(def));
                // Status 1 means a fight is under way at that box (see GetStatus), so those cells
                // are gathered for the fight markers.
                if (map.texType == 1)
                {
                    midList.Add(map);
                }

                #endregion

                map.tf.localPosition = GetItemPos(def.boxPos);

                // Caches the current column while consecutive points share the same x and looks it
                // up again only when x changes. The first point always takes the lookup, because
                // column starts null.
                if (currx != map.x || column == null)
                {
                    currx = map.x;
                    if (_itemDict.TryGetValue(currx, out column) == false)
                    {
                        column = new Dictionary<int, OtherWorldMapItem>();
                        _itemDict[currx] = column;
                    }
                }
                column[map.y] = map;


                #region 把所有特殊点存储起来，方便刷新
                switch (def.type)
                {
                    case (byte)OtherWorldPointType.start:
                        _start.itemList.Add(map);
                        break;
                    case (byte)OtherWorldPointType.pagoda:
                        _pagoda.itemList.Add(map);
                        break;
                    case (byte)OtherWorldPointType.boss:
                        _boss.itemList.Add(map);
                        break;
                    // Elite and skill-box points each take the next marker from their pool in
                    // encounter order. The counters later tell which pooled markers to hide.
                    case (byte)OtherWorldPointType.elite:
                        {
                            OtherWorldMapEliteItem item = GetEliteItem(eliteCount);
                            item.item = map;
                            item.RefreshPos();
                            eliteCount++;
                        }
                        break;
                    case (byte)OtherWorldPointType.skillBox:
                        {
                            OtherWorldMapEliteItem item = GetBoxItem(boxCount);
                            item.item = map;
                            item.RefreshPos();
                            boxCount++;
                        }
                        break;
                }
                #endregion
            }
            #endregion

            #region 刷新首节点位置
            // Special markers are repositioned only after every point of their type has been
            // collected.
            _start.RefreshPos();
            _pagoda.RefreshPos();
            _boss.RefreshPos();
            #endregion
            // Any pooled cell still not flagged as used after the loop is hidden, which covers
            // pool entries beyond this map's point count.
            for (int i = 0; i < _list.Count; i++)
            {
                OtherWorldMapItem item = _list[i];
                if (item.isUsed == false)
                {
                    item.tf.gameObject.SetActive(false);
                }
            }

            for (int i = eliteCount; i < _eliteList.Count; i++)
            {
                _eliteList[i].tf.gameObject.SetActive(false);
            }

            for (int i = boxCount; i < _boxList.Count; i++)
            {
                _boxList[i].tf.gameObject.SetActive(false);
            }

            // Badge positions must be set before MoveLook, which centres the view on the local
            // badge. RefreshUser also sets currItem.
            RefreshUser(false);

            if (_sv != null)
            {
                _sv.ResetPosition();
            }

            // Called after ResetPosition so the scroll offset is measured from the reset state.
            MoveLook(myBadge);
            RefreshFight(midList);
            RefreshTips();
        }

        /// <summary>
        /// Passes PlayRun the column difference (target box x minus the current cell's x). When
        /// flag is true it is skipped if the target is the box the player already stands on.
        /// </summary>
        public void SetDirection(OtherWorldPosInfo posInfo, bool flag)
        {
            if (_moveTween != null && _moveTween.my != null && currItem != null && currItem.def != null)
            {
                if (flag == false || currItem.def.boxId != posInfo.boxId)
                {
                    _moveTween.my.PlayRun((posInfo.posDef.boxPos[0] - currItem.x), false);
                }
            }
        }

        /// <summary>
        /// Here the value passed to PlayRun is the current cell's UI x minus the target x, in local
        /// UI units rather than columns.
        /// </summary>
        public void SetDirection(Vector3 pos)
        {
            if (_moveTween != null && _moveTween.my != null && currItem != null && currItem.def != null)
            {
                _moveTween.my.PlayRun((currItem.tf.localPosition.x - pos.x), false);
            }
        }

        /// <summary>
        /// 刷新玩家
        /// </summary>
        public void RefreshUser(bool isMyMove, bool isNotMergeMy = false)
        {
            // Rebuilds every player badge from the room's user list. Users are grouped by box,
            // boxes are mapped to on-screen spots, and one badge is filled per spot. Slot 0 is
            // always the local player's spot; the other spots take pooled badges from slot 1
            // onward.
            if (OtherWorldManager.roomInfo != null && _badgeList.Count > 0)
            {
                #region box分组
                Dictionary<uint, List<OtherWorldUserInfo>> usersByBox = new Dictionary<uint, List<OtherWorldUserInfo>>();
                uint myBox = 0;
                uint currbox = 0;
                List<OtherWorldUserInfo> boxUsers = null;
                foreach (var item in OtherWorldManager.roomInfo.dict)
                {
                    // Reuses the current list while consecutive users share a box and looks the
                    // box up again when it changes.
                    if (currbox != item.Value.boxId || boxUsers == null)
                    {
                        currbox = item.Value.boxId;
                        if (usersByBox.TryGetValue(currbox, out boxUsers) == false)
                        {
                            boxUsers = new List<OtherWorldUserInfo>();
                            usersByBox[currbox] = boxUsers;
                        }
                    }
                    if (item.Key == UserManager.roleId)
                    {
                        myBox = currbox;
                    }
                    boxUsers.Add(item.Value);
                }
                #endregion

                #region 整理分组
                List<OtherWorldShow> showList = new List<OtherWorldShow>();
                OtherWorldShow show = null;
                OtherWorldShow mymap = null;
                foreach (var item in usersByBox)
                {
                    // Linear search over posList for the box. Boxes with no matching definition
                    // drop out of the display entirely.
                    OtherWorldMapPosDefinition posDef = _mapDef.data.posList.Find(p => { return p.boxId == item.Key; });
                    if (posDef != null)
                    {
                        Transform itemTf = GetItem(posDef);
                        if (itemTf != null)
                        {
                            // Several boxes can resolve to the same transform (all start points
                            // share one marker), so their users are merged into a single show
                            // entry.
                            if (show == null || show.tf != itemTf)
                            {
                                show = showList.Find(p => { return p.tf == itemTf; });
                                if (show == null)
                                {
                                    show = new OtherWorldShow();
                                    show.tf = itemTf;
                                    showList.Add(show);
                                }
                            }
                            show.list.AddRange(item.Value);
                        }
                        // Sets currItem to the grid cell at the player's box. For a start, pagoda
                        // or boss box this is the grid entry at those coordinates, not the shared
                        // marker.
                        if (item.Key == myBox)
                        {
                            currItem = GetItem(posDef.boxPos[0], posDef.boxPos[1]);
                            mymap = show;
                        }
                    }
                }
                #endregion

                #region 刷新头像
                if (mymap != null)
                {
                    _badgeList[0].infoList.Clear();
                    // When merging, the local badge lists everyone on the player's spot. Otherwise
                    // it lists only the player, and the others get their own badge below.
                    if (isNotMergeMy == false)
                    {
                        _badgeList[0].infoList.AddRange(mymap.list);
                    }
                    else
                    {
                        _badgeList[0].infoList.Add(mymap.list.Find(p => { return p.userId == UserManager.roleId; }));
                    }
                    // A false isMyMove snaps the local badge to its spot. A true one only
                    // refreshes its contents, leaving the position alone.
                    if (isMyMove == false)
                    {
                        _badgeList[0].RefreshPos(mymap.tf.localPosition);
                    }
                    else
                    {
                        _badgeList[0].RefreshShow();
                    }
                }

                // Badge slots from 1 onward serve the other spots; the pool grows by cloning the
                // template under Badge when there are more spots than badges.
                int index = 1;
                foreach (var item in showList)
                {
                    if (item != mymap)
                    {
                        if (index >= _badgeList.Count)
                        {
                            _badgeList.Add(new OtherWorldMapBadgeItem(NGUITools.AddChild(_badge.gameObject, OtherWorldMapBadgeItem).transform));
                        }
                        OtherWorldMapBadgeItem badgeItem = _badgeList[index];
                        badgeItem.tf.gameObject.SetActive(true);
                        badgeItem.infoList.Clear();
                        badgeItem.infoList.AddRange(item.list);
                        badgeItem.RefreshPos(item.tf.localPosition);
                        index++;
                    }
                    else if (isNotMergeMy == true && mymap.list.Count > 1)
                    {
                        if (index >= _badgeList.Count)
                        {
                            _badgeList.Add(new OtherWorldMapBadgeItem(NGUITools.AddChild(_badge.gameObject, OtherWorldMapBadgeItem).transform));
                        }
                        OtherWorldMapBadgeItem badgeItem = _badgeList[index];
                        badgeItem.tf.gameObject.SetActive(true);
                        badgeItem.infoList.Clear();
                        badgeItem.infoList.AddRange(item.list.FindAll(p => { return p.userId != UserManager.roleId; }));
                        badgeItem.RefreshPos(item.tf.localPosition);
                        index++;
                    }
                }
                // Hides badges left over from an earlier refresh that had more occupied spots.
                for (int i = index, length = _badgeList.Count; i < length; i++)
                {
                    _badgeList[i].tf.gameObject.SetActive(false);
                }
                #endregion
            }
        }

        /// <summary>
        /// Start, pagoda and boss points resolve to their shared marker. Every other type resolves
        /// to its grid cell, or to null if (boxPos[0], boxPos[1]) is not indexed.
        /// </summary>
        public Transform GetItem(OtherWorldMapPosDefinition def)
        {
            switch ((OtherWorldPointType)def.type)
            {
                case OtherWorldPointType.start:
                    return _start.tf;
                case OtherWorldPointType.pagoda:
                    return _pagoda.tf;
                case OtherWorldPointType.boss:
                    return _boss.tf;

            }
            OtherWorldMapItem item = GetItem(def.boxPos[0], def.boxPos[1]);
            if (item != null)
            {
                return item.tf;
            }
            return null;
        }

        /// <summary>
        /// Pool accessor: a reused entry is reactivated and a new entry is cloned from the box
        /// template under Box. A cloned entry is not activated here.
        /// </summary>
        private OtherWorldMapEliteItem GetBoxItem(int index)
        {
            if (index < _boxList.Count)
            {
                OtherWorldMapEliteItem item = _boxList[index];
                item.tf.gameObject.SetActive(true);
                return item;
            }
            else
            {
                OtherWorldMapEliteItem item = new OtherWorldMapEliteItem(NGUITools.AddChild(_box.gameObject, OtherWorldMapBoxItem).transform);
                _boxList.Add(item);
                return item;
            }
        }

        /// <summary>
        /// Same pool pattern for elite markers, cloning from the elite template under Elite.
        /// </summary>
        private OtherWorldMapEliteItem GetEliteItem(int index)
        {
            if (index < _eliteList.Count)
            {
                OtherWorldMapEliteItem item = _eliteList[index];
                item.tf.gameObject.SetActive(true);
                return item;
            }
            else
            {
                OtherWorldMapEliteItem item = new OtherWorldMapEliteItem(NGUITools.AddChild(_elite.gameObject, OtherWorldMapEliteItem).transform);
                _eliteList.Add(item);
                return item;
            }
        }



        #region 基础方法
        /// <summary>
        /// 地图定位
        /// </summary>
        public void MoveLook(Transform tr)
        {
            // Moves the scroll view by the negated root-space position of the target, which brings
            // the target toward the root origin. RestrictWithinBounds then clamps the view, so a
            // target near a map edge may not end up centred.
            if (_sv != null && tr != null)
            {
                Vector3 rootPos = UIManager.WorldToRootPoint(new Vector3(tr.transform.position.x, tr.transform.position.y, 0));
                _sv.MoveRelative(new Vector3(-rootPos.x, -rootPos.y, 0));
                _sv.RestrictWithinBounds(true, true, true);
            }
        }

        /// <summary>
        /// 获取盒子偏移定位
        /// </summary>
        public Vector2 GetBoxPosByUIPos(Vector2 pos)
        {
            // Inverse of GetUIPosByBoxPos. In the sheared layout (173, -100) gives y = 1 and x ≈
            // (173 + 26.8) / 100 ≈ 2. In the diamond layout, with x_length 100 and y_length -100,
            // (50, -150) gives x = (-5000 - 15000) / -10000 = 2 and y = (-15000 + 5000) / -10000 =
            // 1.
            Vector2 ret = new Vector2();
            if (isSmallMap)
            {
                ret.x = (float)(pos.x - pos.y * tan_const) / x_length;
                ret.y = pos.y / y_length;
            }
            else
            {
                ret.x = (pos.x * y_length + pos.y * x_length) / (y_length * x_length);
                ret.y = (pos.y * x_length - pos.x * y_length) / (y_length * x_length);
            }
            return ret;
        }

        /// <summary>
        /// 获取点偏移定位
        /// </summary>
        public Vector2 GetUIPosByBoxPos(Vector2 boxPos)
        {
            // Sheared layout: (2, 1) with x_length 100 and y_length -100 gives y = -100 and x =
            // (int)(200 - 26.8) = 173. Diamond layout: (2, 1) gives x = 100 - 50 = 50 and y = -100
            // - 50 = -150.
            Vector2 ret = new Vector2();
            if (isSmallMap)
            {
                ret.x = boxPos.x * x_length;
                ret.y = boxPos.y * y_length;

                ret.x = (int)(ret.x + ret.y * tan_const);
            }
            else
            {
                ret.x = boxPos.x / 2 * x_length - boxPos.y / 2 * x_length;
                ret.y = boxPos.x / 2 * y_length + boxPos.y / 2 * y_length;
            }
            return ret;
        }

        /// <summary>
        /// Same formulas as GetUIPosByBoxPos, taking an int array. The diamond branch divides by 2f
        /// so odd coordinates keep their half step instead of being truncated.
        /// </summary>
        private Vector3 GetItemPos(int[] boxPos)
        {
            Vector3 ret = new Vector3();
            if (isSmallMap)
            {
                ret.x = boxPos[0] * x_length;
                ret.y = boxPos[1] * y_length;

                ret.x = (int)(ret.x + ret.y * tan_const);
            }
            else
            {
                ret.x = boxPos[0] / 2f * x_length - boxPos[1] / 2f * x_length;
                ret.y = boxPos[0] / 2f * y_length + boxPos[1] / 2f * y_length;
            }
            return ret;
        }

        public void OnEnable()
        {
        }



        public void OnDisable()
        {
            // Detaches the click handler from every pooled cell, including ones hidden by the last
            // Init, then forwards the disable to each badge and the tween.
            for (int i = 0, length = _list.Count; i < length; i++)
            {
                OtherWorldMapItem item = _list[i];
                if (item.click != null)
                {
                    UIEventListener.Get(item.click.gameObject).onClick -= OnItemClick;
                }
            }
            for (int i = 0, length = _badgeList.Count; i < length; i++)
            {
                _badgeList[i].OnDisable();
            }
            if (_moveTween != null)
            {
                _moveTween.OnDisable();
            }
        }

        /// <summary>
        /// Zooms around the visible centre. Centre is placed at the view middle and its world
        /// position is recorded, the scale is changed, and then Group is shifted by the drift so
        /// the same map point stays in the middle. A call with the current zoom, or without a
        /// scroll view, does nothing.
        /// </summary>
        public void SetScale(float v)
        {
            if (_sv != null && v != _scale.localScale.x)
            {
                UIPanel panel = _sv.GetComponent<UIPanel>();
                _centre.transform.localPosition = panel.clipOffset / _scale.localScale.x;

                Vector3 poso = _centre.position;
                _scale.localScale = Vector3.one * v;
                _group.position += poso - _centre.position;

                #region 同步scale到panel
                // Panel gets the inverse zoom and Size gets the zoom again. The zoom is cancelled
                // at Panel and reapplied at Size, so the content under Size scales with the map.
                if (_panelTf != null)
                {
                    _panelTf.localScale = new Vector3(1 / _scale.localScale.x, 1 / _scale.localScale.y, 1);
                }

                if (_panelSize != null)
                {
                    _panelSize.localScale = _scale.localScale;
                }
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// 刷新战斗
        /// </summary>
        public void RefreshFight()
        {
            // Re-evaluates the status of every indexed cell, but a cell already showing 2 is never
            // recomputed, so a won state sticks until the next Init. Textures are refreshed only
            // on change, and cells at status 1 get fight markers.
            List<OtherWorldMapItem> fightItems = new List<OtherWorldMapItem>();
            foreach (var subitem in _itemDict)
            {
                foreach (var item in subitem.Value)
                {
                    OtherWorldMapItem map = item.Value;
                    byte tex = map.texType;
                    if (tex != 2)
                    {
                        tex = GetStatus(map.def);
                    }
                    if (tex != map.texType)
                    {
                        map.RefreshTex(tex);
                    }
                    if (tex == 1)
                    {
                        fightItems.Add(map);
                    }
                }
            }
            RefreshFight(fightItems);
        }

        /// <summary>
        /// Fight markers are assigned in a fixed order: boss when it can be moved to, then pagoda
        /// when it can be moved to, then the given cells. Pooled markers past the last one used are
        /// hidden.
        /// </summary>
        private void RefreshFight(List<OtherWorldMapItem> list)
        {
            if (_fight != null)
            {
                int index = 0;
                if (OtherWorldManager.isCanMoveBoss && _boss != null)
                {
                    OtherWorldFightItem item = GetFightItem(index);
                    item.Init(_boss.tf);
                    index++;
                }
                if (OtherWorldManager.isCanMovePagoda && _pagoda != null)
                {
                    OtherWorldFightItem item = GetFightItem(index);
                    item.Init(_pagoda.tf);
                    index++;
                }
                for (int i = 0, length = list.Count; i < length; i++)
                {
                    OtherWorldFightItem item = GetFightItem(index);
                    item.Init(list[i].tf);
                    index++;
                }
                for (int i = index, length = _fightList.Count; i < length; i++)
                {
                    _fightList[i].tf.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reuses and reactivates a pooled fight marker, or clones the template under Fight when
        /// the index is past the pool.
        /// </summary>
        private OtherWorldFightItem GetFightItem(int index)
        {
            OtherWorldFightItem item = null;
            if (index < _fightList.Count)
            {
                item = _fightList[index];
                item.tf.gameObject.SetActive(true);
            }
            else
            {
                item = new OtherWorldFightItem(NGUITools.AddChild(_fight.gameObject, OtherWorldFightItem).transform);
                _fightList.Add(item);
            }
            return item;
        }


        /// <summary>
        /// 刷新tips
        /// </summary>
        public void RefreshTips()
        {
            // Places one tip for each room user that has a tag definition resolving to a map spot.
            // Users whose spot cannot be found are skipped, and surplus pooled tips are hidden.
            if (_tips != null)
            {
                int index = 0;
                if (OtherWorldManager.roomInfo != null)
                {
                    foreach (var item in OtherWorldManager.roomInfo.dict)
                    {
                        if (item.Value.tagDef != null)
                        {
                            Transform posTf = GetItem(item.Value.tagDef);
                            if (posTf != null)
                            {
                                OtherWorldTipsItem tipItem = GetTipsItem(index);
                                tipItem.Init(posTf, item.Value);
                                index++;
                            }
                        }
                    }
                }
                for (int i = index, length = _tipsList.Count; i < length; i++)
                {
                    _tipsList[i].tf.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Same pool pattern as GetFightItem, cloning the tips template under Tips.
        /// </summary>
        private OtherWorldTipsItem GetTipsItem(int index)
        {
            OtherWorldTipsItem item = null;
            if (index < _tipsList.Count)
            {
                item = _tipsList[index];
                item.tf.gameObject.SetActive(true);
            }
            else
            {
                item = new OtherWorldTipsItem(NGUITools.AddChild(_tips.gameObject, OtherWorldTipsItem).transform);
                _tipsList.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Status codes: 2 when the box is won (or, for the pagoda, when pagodaOver is set), 1 when
        /// a fight is under way, 0 otherwise, including boxes missing from posDict. isWin is
        /// checked before isFight.
        /// </summary>
        public byte GetStatus(OtherWorldMapPosDefinition def)
        {
            if (def.type == (byte)OtherWorldPointType.pagoda && OtherWorldManager.pagodaOver)
            {
                return 2;
            }
            OtherWorldPosInfo info;
            if (OtherWorldManager.posDict.TryGetValue(def.boxId, out info))
            {
                if (info.isWin)
                {
                    return 2;
                }
                else if (info.isFight)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Only elite and skill-box points react to a push; their marker is found by matching the
        /// pushed definition against the marker's cell. Other point types are ignored here.
        /// </summary>
        public void OnStatusPush(OtherWorldPosInfo info)
        {
            switch (info.posDef.type)
            {
                case (byte)OtherWorldPointType.elite:
                    {
                        OtherWorldMapEliteItem item = _eliteList.Find(p => { return p.item != null && p.item.def == info.posDef; });
                        if (item != null)
                        {
                            item.RefreshPos();
                        }
                    }
                    break;
                case (byte)OtherWorldPointType.skillBox:
                    {
                        OtherWorldMapEliteItem item = _boxList.Find(p => { return p.item != null && p.item.def == info.posDef; });
                        if (item != null)
                        {
                            item.RefreshPos();
                        }
                    }
                    break;
            }
        }

        #region 事件
        private void OnItemClick(GameObject go)
        {
            // The parameter was set to the cell in Init, so the type check filters out any other
            // object that carries this handler.
            object clickParam = UIEventListener.Get(go).parameter;
            if (clickParam is OtherWorldMapItem)
            {
                if (OnClickBack != null)
                {
                    OnClickBack((OtherWorldMapItem)clickParam);
                }
            }
        }
        #endregion

        #region 界面操作
        /// <summary>
        /// Hiding pushes objects far along z rather than deactivating them, so they stay active and
        /// keep their x and y.
        /// </summary>
        private Vector3 hidePos = new Vector3(0, 0, -1000000);

        /// <summary>
        /// Toggles badges, fight markers and elite markers; tips are toggled separately by
        /// ShowTips. The local badge changes only its z, because its x and y carry its map
        /// position.
        /// </summary>
        public void ShowUp(bool flag)
        {
            if (flag)
            {
                if (_badge != null)
                {
                    _badge.transform.localPosition = Vector3.zero;
                }
                if (myBadge != null)
                {
                    Vector3 pos = myBadge.transform.localPosition;
                    pos.z = 0;
                    myBadge.transform.localPosition = pos;
                }
                if (_fight != null)
                {
                    _fight.transform.localPosition = Vector3.zero;
                }
                if (_elite != null)
                {
                    _elite.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                if (_badge != null)
                {
                    _badge.transform.localPosition = hidePos;
                }
                if (myBadge != null)
                {
                    Vector3 pos = myBadge.transform.localPosition;
                    pos.z = hidePos.z;
                    myBadge.transform.localPosition = pos;
                }
                if (_fight != null)
                {
                    _fight.transform.localPosition = hidePos;
                }
                if (_elite != null)
                {
                    _elite.transform.localPosition = hidePos;
                }
            }
        }

        /// <summary>
        /// Shows or hides the tips layer by the same z-offset trick used in ShowUp.
        /// </summary>
        public void ShowTips(bool flag)
        {
            if (flag)
            {
                if (_tips != null)
                {
                    _tips.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                if (_tips != null)
                {
                    _tips.transform.localPosition = hidePos;
                }
            }
        }
        #endregion

        /// <summary>
        /// One on-screen spot, paired with every user whose box resolves to that spot. RefreshUser
        /// builds these to fill the badges.
        /// </summary>
        public class OtherWorldShow
        {
            public Transform tf;
            public List<OtherWorldUserInfo> list = new List<OtherWorldUserInfo>();
        }
    }
}
