/*
 * Drives the pieces of a map view built on NGUI transforms and keeps each piece in sync with the
 * map data and the OtherWorld manager. Map nodes pick a texture name from their node type and a
 * texture mode. Tip and fight markers snap to another transform while keeping z at zero. Elite and
 * special markers read manager state to show a monster model or a grayed texture. The badge groups
 * the users standing on one node and handles clicks on it. The move tween walks that badge through
 * a queue of waypoints one hop at a time, chaining each hop from the previous hop's finish and
 * signalling once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// 迷失之境
    /// 地图节点
    /// </summary>
    public class OtherWorldMapItem
    {
        /// <summary>
        /// Taken from tf's UITexture in the constructor, which sets its width and height straight
        /// away, so tf must carry that component.
        /// </summary>
        public UITexture tex;
        public Transform tf;
        public Transform click;
        /// <summary>
        /// x and y are copied from def.boxPos in Init, so boxPos needs at least two entries.
        /// </summary>
        public int             x;
        public int y;
        /// <summary>
        /// Set to true by Init and never reset by this class.
        /// </summary>
        public bool isUsed;
        public Defined.OtherWorldMapPosDefinition def;
        public Mount.TextureMount mount;
        /// <summary>
        /// GetTexName reads this as 2 for the "...Open" name, 1 for the "...Fight" name and any
        /// other value for the plain name.
        /// </summary>
        public byte texType; // 01开图icon 02背景图

        public OtherWorldMapItem(Transform tf, Mount.TextureMount mount,
            int width, int height, int depth)
        {
            this.tf = tf;
            // The Click child is optional, and only when it exists is the texture depth raised 10
            // above the given depth, so depth 5 becomes 15.
            this.click = tf.Find("Click");
            this.mount = mount;
            tex = tf.GetComponent<UITexture>();

            if (click != null)
            {
                tex.depth = depth+10;
            }
            tex.width = width;
            tex.height = height;
        }

        /// <summary> 0-空白 1-起始点 2-普通 3-精英 4-普通战斗 5-大厅 6-boss </summary>
        public void Init(Defined.OtherWorldMapPosDefinition def, byte texType)
        {
            // The node is activated before its data is assigned, so a pooled, hidden node becomes
            // visible again on reuse.
            tf.gameObject.SetActive(true);
            this.def     = def;
            isUsed = true;
            x = def.boxPos[0];
            y = def.boxPos[1];
            // RefreshTex stores texType before asking for the name because GetTexName reads that
            // field rather than a parameter.
            RefreshTex(texType);
        }

        /// <summary> 刷新icon </summary>
        public void RefreshTex(byte texType)
        {
            this.texType = texType;
            // The texture is looked up by name through the mount, and an unmatched def.type passes
            // an empty string.
            tex.mainTexture = mount.GetTexture(GetTexName());
        }

        /// <summary> 设置帖图 </summary>
        private string GetTexName()
        {
            // For example, type 3 or 4 with texType 1 gives "EliteFight". Type 1 always gives
            // "StartOpen" whatever texType is, and types 5 and 6 share the same Start names.
            switch (def.type)
            {
                case 1:
                    return "StartOpen";
                case 2:
                    if (texType == 2)
                    {
                        return "OrdinaryOpen";
                    }
                    else if (texType == 1)
                    {
                        return "OrdinaryFight";
                    }
                    return "Ordinary";
                case 3:
                case 4:
                    if (texType == 2)
                    {
                        return "EliteOpen";
                    }
                    else if (texType == 1)
                    {
                        return "EliteFight";
                    }
                    return "Elite";
                case 5:
                    if (texType == 2)
                    {
                        return "StartOpen";
                    }
                    else if (texType == 1)
                    {
                        return "StartFight";
                    }
                    return "Start";
                case 6:
                    if (texType == 2)
                    {
                        return "StartOpen";
                    }
                    else if (texType == 1)
                    {
                        return "StartFight";
                    }
                    return "Start";
                // Type 0 and any type without a case fall here.
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// 迷失之境
    /// 气泡
    /// </summary>
    public class OtherWorldTipsItem
    {
        public Transform tf;
        private App.UI.IconLoad _icon;

        public OtherWorldTipsItem(Transform tf)
        {
            this.tf = tf;
            // The Icon child is optional, and its IconLoad component is added once here so that
            // Init only has to load a resource.
            Transform t = tf.Find("Icon");
            if (t != null)
            {
                _icon = t.AddComponent<App.UI.IconLoad>();
            }
        }

        public void Init(Transform tf, App.OtherWorld.OtherWorldUserInfo info)
        {
            // The marker copies the target's world position, then clears its local z so it stays
            // flat in its own parent's plane.
            this.tf.position = tf.position;
            Vector3 pos = this.tf.localPosition;
            pos.z = 0;
            this.tf.localPosition = pos;

            if (_icon != null && info != null)
            {
                // The user's head image id is mapped to a resource id through the Avatar
                // customization table, and that id is loaded from the "Icon/Unit" path.
                uint resId = Defined.CustomizeShowDefined.GetInstance().
                    GetResId(Enums.CustomizeShowType.Avatar, info.headImgId);
                _icon.Init("Icon/Unit", resId);
            }
        }
    }

    /// <summary>
    /// 迷失之境
    /// 地图战斗
    /// </summary>
    public class OtherWorldFightItem
    {
        public Transform tf;

        public OtherWorldFightItem(Transform tf)
        {
            this.tf = tf;
        }

        public void Init(Transform tf)
        {
            // Positioned the same way as the tip marker: target world position, then local z set
            // to zero.
            this.tf.position = tf.position;
            Vector3 pos = this.tf.localPosition;
            pos.z = 0;
            this.tf.localPosition = pos;
        }
    }

    /// <summary> 
    /// 迷失之境精英怪
    /// </summary>
    public class OtherWorldMapEliteItem
    {
        public Transform tf;
        /// <summary>
        /// Must be assigned before RefreshPos, whose position and def.boxId come from this node.
        /// </summary>
        public OtherWorldMapItem item;
        private UIModelView _model;
        private Mount.ToggleButton _toggle;
        private UIWidget _tex;

        public OtherWorldMapEliteItem(Transform tf)
        {
            this.tf = tf;
            Transform t = tf.Find("Model");
            if (t != null)
            {
                _model = t.AddComponent<UIModelView>();
            }
            t = tf.Find("Toggle");
            if (t != null)
            {
                _toggle = t.GetComponent<Mount.ToggleButton>();
            }
            t = tf.Find("Tex");
            if (t != null)
            {
                _tex = t.GetComponent<UIWidget>();
            }
        }

        /// <summary> 刷新位置 </summary>
        public void RefreshPos()
        {
            Vector3 pos = item.tf.localPosition;
            pos.z = 0;
            tf.localPosition = pos;

            App.OtherWorld.OtherWorldPosInfo info;
            // TryGetValue leaves info null when the box has no record, and the else branch then
            // resets every visual.
            App.OtherWorld.OtherWorldManager.posDict.TryGetValue(item.def.boxId, out info);
            if (info != null)
            {
                if (_model != null)
                {
                    // bossId为0代表是精英
                    if (info.levelDef != null && info.levelDef.bossId != 0 && !info.isWin)
                    {
                        Defined.MonsterDefinition def = Defined.MonsterDefined.GetInstance().GetMonsterDefinition(info.levelDef.bossId);
                        if (def != null)
                        {
                            _model.InitNew(def.unitId, def.rank, 30, 
                                null, null, "idle");
                        }
                    }
                    else
                    {
                        _model.Clear();
                    }
                }

                if (_toggle != null)
                {
                    // The win flag both selects the toggle and grays the texture.
                    _toggle.selected = info.isWin;
                }
                if (_tex != null)
                {
                    _tex.SetGray(info.isWin);
                }
            }
            else
            {
                if (_toggle != null)
                {
                    _toggle.selected = false;
                }
                if (_tex != null)
                {
                    _tex.SetGray(false);
                }
                if (_model != null)
                {
                    _model.Clear();
                }
            }
        }
    }

    /// <summary> 
    /// 迷失之境玩家徽章
    /// </summary>
    public class OtherWorldMapBadgeItem
    {
        public Transform tf;
        private UIUnitResView _unitRes;
        private UIGrid _grid;
        private UILabel _numLabel;
        private UILabel _nameLanel;
        private Transform _click;
        /// <summary>
        /// Holds the facing last sent to _unitRes, so SetDirection runs only when the sign of the
        /// movement changes.
        /// </summary>
        private bool _isDirection; // 缓存方向
        /// <summary>
        /// Filled by the caller. RefreshShow reads infoList[0] whenever a name label exists, and
        /// OnClick reads it for a single user, so the list should hold at least one entry before
        /// those run.
        /// </summary>
        public List<App.OtherWorld.OtherWorldUserInfo> infoList = new List<App.OtherWorld.OtherWorldUserInfo>();

        public OtherWorldMapBadgeItem(Transform tf)
        {
            this.tf = tf;
            Transform t = tf.Find("Model");
            if (t != null)
            {
                _unitRes = t.AddComponent<UIUnitResView>();
                // These display settings are applied once, when the Model child is found.
                _unitRes.sortingOrderOffset = -1;
                var uidata = _unitRes.gameObject.AddComponent<Mount.UIData>();
                uidata._dateList.Add(new Mount.UIDataInfo() { key = "UnitUITry", value = 1 });
            }
            t = tf.Find("Grid");
            if (t != null)
            {
                // With a Grid child the labels are looked up under it and the grid is repositioned
                // on refresh, and otherwise they are looked up under tf. NumLabel is dereferenced
                // directly, so it must exist in both layouts.
                _numLabel = t.Find("NumLabel").GetComponent<UILabel>();
                Transform tLabel = t.Find("NameLabel");
                if (tLabel != null)
                {
                    _nameLanel = tLabel.GetComponent<UILabel>();
                }

                _grid = t.GetComponent<UIGrid>();
            }
            else
            {
                _numLabel = tf.Find("NumLabel").GetComponent<UILabel>();
                Transform tLabel = tf.Find("NameLabel");
                if (tLabel != null)
                {
                    _nameLanel = tLabel.GetComponent<UILabel>();
                }
            }
            // The Click child is optional, and OnEnable and OnDisable do nothing to it when it is
            // absent.
            _click = tf.Find("Click");
        }

        /// <summary> 刷新位置 </summary>
        public void RefreshPos(Vector3 vector3)
        {
            // Z is flattened before the display is refreshed for the new spot.
            vector3.z = 0;
            tf.localPosition = vector3;
            RefreshShow();
        }

        /// <summary> 刷新显示 </summary>
        public void RefreshShow()
        {
            // The click is re-enabled on every refresh, and the branch below may turn it off
            // again.
            OnEnable();
            if (infoList.Count > 1)
            {
                _numLabel.gameObject.SetActive(true);
                if (_nameLanel != null)
                {
                    // With a name label the count goes through the localized "{0}人" format (3
                    // users fill {0} with 3), and without one the label shows just "3".
                    _numLabel.text = string.Format(Defined.LangDefined.GetText("{0}人"), infoList.Count);
                }
                else
                {
                    _numLabel.text = infoList.Count.ToString();
                }
                
            }
            else
            {
                _numLabel.gameObject.SetActive(false);
                // A lone user who is the local role cannot be clicked. OnDisable also drops any
                // pending user-info listener.
                if (infoList.Count == 1 && infoList[0].userId == App.User.UserManager.roleId)
                {
                    OnDisable();
                }
            }
            
            if (_nameLanel != null)
            {
                // The sort puts the local role first and the rest in ascending userId. With ids 7
                // and 3 and local role 9 the order is 3, 7, and with local role 7 it is 7, 3. The
                // name and model shown come from that first entry.
                infoList.Sort(Sort);
                App.OtherWorld.OtherWorldUserInfo info = infoList[0];
                _nameLanel.text = info.nickname;
                if (_unitRes != null)
                {
                    // A modelId of 0 or one with no skin definition clears the model instead of
                    // keeping a stale one.
                    if (info.modelId > 0)
                    {
                        var skin = Defined.SkinDefined.GetInstance().GetDefinition(info.modelId);
                        if (skin != null)
                        {
                            _unitRes.Init(skin.modelId);
                        }
                        else
                        {
                            _unitRes.Clear();
                        }
                    }
                    else
                    {
                        _unitRes.Clear();
                    }
                }
            }

            if (_grid != null)
            {
                // The grid is laid out again after the count label may have been shown or hidden.
                _grid.Reposition();
            }
        }

        /// <summary>
        /// Sorts the local role ahead of everyone else, then orders the others by userId so that
        /// equal ids compare as 0.
        /// </summary>
        private int Sort(App.OtherWorld.OtherWorldUserInfo x, App.OtherWorld.OtherWorldUserInfo y)
        {
            if (x.userId != App.User.UserManager.roleId && y.userId == App.User.UserManager.roleId)
            {
                return 1;
            }
            else if (x.userId == App.User.UserManager.roleId && y.userId != App.User.UserManager.roleId)
            {
                return -1;
            }

            if (x.userId > y.userId)
            {
                return 1;
            }
            else if (x.userId < y.userId)
            {
                return -1;
            }

            return 0;
        }


        public void OnEnable()
        {
            if (_click != null)
            {
                _click.gameObject.SetActive(true);
                // Removing before adding keeps exactly one handler however often OnEnable runs.
                UIEventListener.Get(_click.gameObject).onClick -= OnClick;
                UIEventListener.Get(_click.gameObject).onClick += OnClick;
            }
        }

        public void OnDisable()
        {
            if (_click != null)
            {
                UIEventListener.Get(_click.gameObject).onClick -= OnClick;
                _click.gameObject.SetActive(false);
            }
            App.User.UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        private void OnClick(GameObject go)
        {
            // With several users the whole list opens in a panel. With one user, info is requested
            // only if that user is not the local role, and otherwise the click does nothing.
            if (infoList.Count > 1)
            {
                App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.OtherWorldUserPanel, infoList);
            }
            else
            {
                if (infoList[0].userId != App.User.UserManager.roleId)
                {
                    // Re-subscribing only after an unsubscribe keeps repeated clicks from stacking
                    // handlers.
                    App.User.UserManager.OnUserInfoResult -= OnUserInfoResult;
                    App.User.UserManager.OnUserInfoResult += OnUserInfoResult;
                    App.User.UserManager.RequestUserInfo(infoList[0].userId, false);
                }
            }
        }

        private void OnUserInfoResult(App.User.UserInfo obj)
        {
            // Results for other users are ignored and the handler stays subscribed. The first
            // matching result unsubscribes it and opens the lineup panel with that info and 118.
            if (infoList.Count > 0 && infoList[0].userId == obj.userId)
            {
                App.User.UserManager.OnUserInfoResult -= OnUserInfoResult;
                App.UI.UIManager.ShowModule("UserOtherLineupPanel", new object[] { obj, 118 });
            }
        }

        /// <summary> 播放跑步动画 </summary> 
        public void PlayRun(float v, bool isAmin = true)
        {
            if (_unitRes != null)
            {
                // unity的x轴正方向是左，而游戏中是右，所以当向左走时，
                // 在unity出向右走的动画，所以做个方向处理
                bool isDir = v < 0f;
                if (_isDirection != isDir)
                {
                    _isDirection = isDir;
                    _unitRes.SetDirection(_isDirection);
                }
                // Passing false only updates the facing, without restarting the walk animation.
                if (isAmin)
                {
                    _unitRes.Play("walk");
                }
            }
        }

        /// <summary> 播放待机动画 </summary> 
        public void PlayIdle()
        {
            if (_unitRes != null)
            {
                _unitRes.Play("idle");
            }
        }

    }

    /// <summary> 
    /// 迷失之境特殊怪
    /// </summary>
    public class OtherWorldMapSpecialItem
    {
        public Transform tf;
        /// <summary>
        /// The nodes this marker spans, whose average local position RefreshPos places it at.
        /// </summary>
        public List<OtherWorldMapItem> itemList = new List<OtherWorldMapItem>();
        private UIModelView _model;
        private UIWidget _tex;

        public OtherWorldMapSpecialItem(Transform tf)
        {
            this.tf = tf;
            Transform t = tf.Find("Model");
            if (t != null)
            {
                _model = t.AddComponent<UIModelView>();
            }
            t = tf.Find("Tex");
            if (t != null)
            {
                _tex = t.GetComponent<UIWidget>();
            }
        }

        /// <summary> 刷新位置 </summary>
        public void RefreshPos()
        {
            // Two nodes at (100,40) and (141,61) give an average of (120.5,50.5), and the int
            // casts truncate that to (120,50).
            float x = 0, y = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                x += itemList[i].tf.localPosition.x;
                y += itemList[i].tf.localPosition.y;
            }
            x /= itemList.Count;
            y /= itemList.Count;
            
            tf.localPosition = new Vector3((int)x, (int)y, 0);
            if (itemList.Count > 0)
            {
                // The first node's def decides the display. Type 6 loads the boss model of the
                // current difficulty's boss level, and type 5 grays the texture while pagodaOver
                // is set.
                Defined.OtherWorldMapPosDefinition def = itemList[0].def;
                if (def.type == 6 && _model != null)
                {
                    Defined.OtherWorldDifficultyDefinition oDef = Defined.OtherWorldDefined.GetInstance().GetDifficultyDef(App.OtherWorld.OtherWorldManager.difficultyId);
                    if (oDef != null)
                    {
                        Defined.LevelDefinition lDef = Defined.DuplicateDefined.GetInstance().GetLevelDefinition(oDef.boss, oDef.bossLevel);
                        if (lDef != null && lDef.bossId != 0)
                        {
                            Defined.MonsterDefinition bossDef = Defined.MonsterDefined.GetInstance().GetMonsterDefinition(lDef.bossId);
                            if (bossDef != null)
                            {
                                _model.InitNew(bossDef.unitId, bossDef.rank, 40, null, null, "idle");
                            }
                        }
                    }
                }
                else if (def.type == 5)
                {
                    if (_tex != null)
                    {
                        _tex.SetGray(App.OtherWorld.OtherWorldManager.pagodaOver);
                    }
                }
            }
        }
    }

    /// <summary> 
    /// 迷失之境
    /// 人物移动tween
    /// </summary>
    public class OtherWorldMoveTween
    {
        /// <summary>
        /// Raised when a call to PlayForward finds no hop to play: the queue is empty or the tween
        /// object is inactive.
        /// </summary>
        public System.Action OnTweenFinished;
        private TweenPosition tween;

        public float duration
        {
            get
            {
                if (tween != null)
                    return tween.duration;
                return 0;
            }
        }

        private List<Transform> _tfList;
        /// <summary>
        /// Optional, and when set MoveLook is called every late frame while a hop runs.
        /// </summary>
        public OtherWorldMap map;
        public bool isTween;

        public OtherWorldMapBadgeItem my;

        public OtherWorldMoveTween(TweenPosition tween, OtherWorldMapBadgeItem my)
        {
            // The tween is disabled until Paly starts the first hop, so it does not play on its
            // own.
            tween.enabled = false;
            this.tween = tween;
            this.isTween = false;
            this.my = my;
        }

        /// <summary>
        /// The list is kept by reference and consumed with RemoveAt, so the caller's list ends up
        /// empty.
        /// </summary>
        public void Paly(List<Transform> tf)
        {
            _tfList = tf;
            PlayForward();
        }

        /// <summary>
        /// Stops the per-frame follow and clears isTween, but does not stop the tween itself.
        /// </summary>
        public void OnDisable()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            isTween = false;
        }

        private void PlayForward()
        {
            // The late-invoke callback is removed before it may be re-added, so each hop leaves
            // only one registration.
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            // An inactive tween object ends the walk at once, so the badge goes idle and
            // OnTweenFinished fires.
            if (_tfList != null && _tfList.Count > 0 && tween.gameObject.activeSelf == true)
            {
                isTween = true;
                // Each hop runs from the current local position to the next waypoint's local
                // position, and that waypoint is then dropped from the queue.
                tween.from = tween.transform.localPosition;
                tween.to = _tfList[0].localPosition;
                _tfList.RemoveAt(0);
                tween.ResetToStart();
                tween.PlayForward();
                if (my != null)
                {
                    // The sign of the x change sets the badge's facing, so a hop to the left turns
                    // it left.
                    my.PlayRun(tween.to.x - tween.from.x);
                }
                // Added as a one-shot handler, so each finish fires once and starts the next hop
                // through PlayForward.
                EventDelegate.Add(tween.onFinished, onFinished, true);
                if (map != null)
                {
                    Qingame.Utils.Tick.AddFrameLateInvoke(FrameLateInvoke);
                }
            }
            else
            {
                // End of the path: the badge goes idle, isTween is cleared and the listener is
                // told.
                if (my != null)
                {
                    my.PlayIdle();
                }
                isTween = false;

                if (OnTweenFinished != null)
                {
                    OnTweenFinished();
                }
            }
        }

        private void FrameLateInvoke()
        {
            if (map != null)
            {
                // The moving transform is passed so the map can follow it.
                map.MoveLook(tween.transform);
            }
        }

        private void onFinished()
        {
            PlayForward();
        }
    }
}
