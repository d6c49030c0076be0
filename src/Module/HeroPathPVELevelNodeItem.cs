/*
 * Drives one cell on the hero-path PVE map: it shows the cell's type caption, icon, enemy or
 * player model and the two connector lines to the previous column, and turns taps into requests or
 * panels. Callers set the item up through Init for a normal node, InitAsStartPoint for the start
 * or InitAsAwardBox for the box. Each of these uses child references that Awake caches, so Awake
 * must run first. Most display decisions compare the node's group and index with
 * HeroPathPVEManager.GetCurrentNode, and a missing current node counts as group 0. VerifyPos is
 * the shared reachability rule used for highlighting, line visibility and click gating, and the
 * fight, save, revive and heal panels report back through this class's callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Prefs;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// One instance per map cell; spType and _data together say which kind of cell it is, and
    /// InitAsStartPoint is the one setup that leaves _data null.
    /// </summary>
    public class HeroPathPVELevelNodeItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Player avatar object; Init hides it by default, and it is shown on the current node, on
        /// the start point before any node is entered, or on a claimed box.
        /// </summary>
        GameObject _roleModel;
        UIUnitResView _roleView;

        /// <summary>
        /// Enemy preview, filled by ShowEnemy and cleared whenever the cell is not showing an
        /// enemy.
        /// </summary>
        UIModelView _enemyModel;

        /// <summary>
        /// Type caption; hidden for past nodes and for nodes drawn as unknown.
        /// </summary>
        UILabel _debuglabel;

        Transform _showGroup;

        /// <summary>
        /// Values for spType; only BOX changes click handling, while a START cell has null _data,
        /// so VerifyPos rejects every click on it.
        /// </summary>
        static byte NOMAL = 0;
        static byte START = 1;
        static byte BOX = 2;

        public Transform upLine;
        public Transform downLine;

        /// <summary>
        /// Selectors switch the line look: Awake sets state 1, which is also used for lines whose
        /// choice is not yet known, while UpdateLine only ever receives 2 or 3 from CalaLineShow.
        /// </summary>
        public ItemSelector upLineSelect;
        public ItemSelector downLineSelect;
        HeroPathPVENode _data;

        GameObject _selectBg;
        UITexture iconTexture;
        TextureMount textures;
        GameObject unknowMask;
        public byte spType = 0;

        /// <summary>
        /// Last animation name given to SetState; ShowEnemy passes it to InitNew so a newly built
        /// model gets the same state.
        /// </summary>
        string _state;  //角色站立状态

        /// <summary>
        /// Caches every child under ShowGroup and adds the two model view components at runtime, so
        /// it must have run before any Init call; the up and down line objects are looked up once
        /// as Transforms and again for their ItemSelector.
        /// </summary>
        public override void Awake()
        {
            _debuglabel = transform.Find("ShowGroup/desLabel").GetComponent<UILabel>();

            _roleModel = transform.Find("ShowGroup/model").gameObject;
            _roleView = _roleModel.AddComponent<UIUnitResView>();

            _showGroup = transform.Find("ShowGroup");

            upLine = transform.Find("ShowGroup/UpLine");
            downLine = transform.Find("ShowGroup/DonwLine");

            _enemyModel = transform.Find("ShowGroup/enemyModel").AddComponent<UIModelView>();

            _selectBg = transform.Find("ShowGroup/Onbg").gameObject;
            iconTexture = transform.Find("ShowGroup/IconTexture").GetComponent<UITexture>();
            textures = iconTexture.GetComponent<TextureMount>();

            unknowMask = transform.Find("ShowGroup/mask").gameObject;
            upLineSelect = transform.Find("ShowGroup/UpLine").GetComponent<ItemSelector>();
            downLineSelect = transform.Find("ShowGroup/DonwLine").GetComponent<ItemSelector>();
            // Both selectors start in state 1, the same neutral state later used for unresolved
            // lines.
            upLineSelect.Init("", 1);
            downLineSelect.Init("", 1);
        }

        /// <summary>
        /// Sets the item up for a normal map node; later steps depend on the visibility chosen by
        /// earlier ones, so their order matters.
        /// </summary>
        public void Init(HeroPathPVENode node)
        {
            // Resetting the type means an earlier InitAsStartPoint or InitAsAwardBox on this item
            // no longer routes clicks to the box request.
            spType = NOMAL;
            _data = node;


            // The avatar starts hidden and is shown again below only when this node is the current
            // one.
            _roleModel.gameObject.SetActive(false);
            // The highlight marks nodes the player can enter right now.
            _selectBg.SetActive(VerifyPos(_data, false));
            var cur = HeroPathPVEManager.GetCurrentNode();
            // The current group stays 0 when no node has been entered, so group 1 counts as the
            // next column.
            uint group = 0;
            if (cur != null)
                group = cur.group;

            // A hidden node returns before its lines are computed, so its line objects keep
            // whatever state they already had.
            if (!CanSee())
            {
                ShowAsCantSee();
                return;
            }

            _showGroup.gameObject.SetActive(true);

            // Past nodes drop the caption; other nodes show their type text, except the boss
            // group, which uses a fixed type code.
            if (HeroPathPVEManager.IsPastNode(_data))
            {
                _debuglabel.gameObject.SetActive(false);
            }
            else
            {
                _debuglabel.gameObject.SetActive(true);
                if (_data.group != HeroPathPVEManager.BossLevel)
                    _debuglabel.text = HeroPathPVENodeType.GetTypeDes(_data.NodeType);
                else
                    _debuglabel.text = HeroPathPVENodeType.GetTypeDes(8);
            }

            // Nodes that are visible but not revealed keep their slot, drawn behind the unknown
            // mask with no icon, caption or model.
            if (!NeedShow())
            {
                ShowAsUnknow();
            }
            else
            {
                unknowMask.SetActive(false);
                ShowIcon();

                // The player stands on the current node until the box is claimed; the comparison
                // is by reference, so _data must be the same object the manager returns as
                // current.
                var box = HeroPathPVEManager.GetBoxNode();
                if (_data == cur && box.isPassed == false)
                {
                    _roleModel.gameObject.SetActive(cur.idx == node.idx);
                    ShowModel();
                    _enemyModel.Clear();
                }
                else
                {
                    // Every other revealed node goes through ShowEnemy, which clears the view for
                    // non-enemy types.
                    ShowEnemy();
                }
            }

            // Lines are computed after the node body is drawn, using the current group read at the
            // top.
            CalaLineShow(group);
        }

        /// <summary>
        /// Hides the whole cell, including the lines and both models, since they all sit under
        /// ShowGroup.
        /// </summary>
        void ShowAsCantSee()
        {
            _showGroup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the slot on screen but blanks everything that would reveal what the node holds.
        /// </summary>
        void ShowAsUnknow()
        {
            unknowMask.SetActive(true);
            _debuglabel.gameObject.SetActive(false);
            _enemyModel.Clear();
            _roleView.Clear();
            iconTexture.mainTexture = null;
        }

        /// <summary>
        /// Chooses the look and visibility of the two lines linking this node to the previous
        /// column. active is 2 when this node's group is the next one, 3 when the player is already
        /// past the previous group, and 1 otherwise; with current group 4, a group 5 node gets 2, a
        /// group 3 node gets 3 and a group 7 node gets 1.
        /// </summary>
        void CalaLineShow(uint curGroup)
        {
            int active = 1;
            if (curGroup == _data.group - 1) //未选择
            {
                active = 2;
            }
            else if (curGroup > _data.group - 1) //已选择其它
            {
                active = 3;
            }
            else
            {
                active = 1;
            }

            // Group 1 links to the start point, which is given a previous index of 2: in this odd
            // group, index 1 gets the down line, index 2 the up line, and any other index gets
            // neither.
            if (_data.group == 1)
            {
                UpdateLine((int)_data.idx, 2, active);
            }
            else if (_data.group == HeroPathPVEManager.BossLevel)   //第10
            {
                // Once the previous group has a choice, the boss node is treated as index 2 and
                // matched against the chosen node's index, so exactly one line or none shows.
                if (curGroup >= _data.group - 1) //全部是已选择
                {
                    var node = HeroPathPVEManager.GetChoosedNode((int)_data.group - 1);
                    int lastIdx = (int)node.idx;
                    UpdateLine(2, lastIdx, active);
                }
                else if (curGroup == _data.group - 2) //第8,只有上级已选择
                {
                    // When only the group two back has been chosen, each line shows in the neutral
                    // state only if the neighbour it leads to is enterable right now.
                    var upNode = HeroPathPVEManager.GetNearNode2(true, true, _data.group, 2);
                    var downNode = HeroPathPVEManager.GetNearNode2(true, false, _data.group, 2);

                    upLineSelect.SelectItem(1);
                    downLineSelect.SelectItem(1);

                    upLine.gameObject.SetActive(VerifyPos(upNode, true));
                    downLine.gameObject.SetActive(VerifyPos(downNode, true));
                }
                else
                {
                    // Further ahead, a line shows wherever a neighbour exists, whether or not it
                    // can be entered.
                    ShowLineAsUnknow(_data.group, 2);
                }
            }
            else //奇偶交叉
            {
                // Ordinary columns follow the same three cases, using this node's real index.
                if (curGroup >= _data.group - 1) //全部是已选择
                {
                    var node = HeroPathPVEManager.GetChoosedNode((int)_data.group - 1);
                    int lastIdx = (int)node.idx;
                    UpdateLine((int)_data.idx, lastIdx, active);
                }
                else if (curGroup == _data.group - 2) //只有上级已选择
                {
                    var upNode = HeroPathPVEManager.GetNearNode(true, true, _data);
                    var downNode = HeroPathPVEManager.GetNearNode(true, false, _data);


                    upLineSelect.SelectItem(1);
                    downLineSelect.SelectItem(1);
                    upLine.gameObject.SetActive(VerifyPos(upNode, true));
                    downLine.gameObject.SetActive(VerifyPos(downNode, true));
                }
                else //通关之后的确定上级点
                {
                    ShowLineAsUnknow(_data.group, _data.idx);
                }
            }
        }

        /// <summary>
        /// Shows each line in state 1 whenever the manager finds a neighbour for the given group
        /// and index, without checking reachability; the two lookups differ only in their second
        /// flag, and their results drive upLine and downLine.
        /// </summary>
        public void ShowLineAsUnknow(uint group, uint idx)
        {
            var upNode = HeroPathPVEManager.GetNearNode2(true, true, group, idx);
            var downNode = HeroPathPVEManager.GetNearNode2(true, false, group, idx);

            upLineSelect.SelectItem(1);
            upLine.gameObject.SetActive(upNode != null);
            downLineSelect.SelectItem(1);
            downLine.gameObject.SetActive(downNode != null);
        }

        /// <summary>
        /// Only the four service node types get an icon, looked up in the TextureMount by the enum
        /// member's name; enemy and other types clear the texture so no earlier icon remains.
        /// </summary>
        void ShowIcon()
        {
            if (_data.NodeType == HeroPathPVENodeType.AddHero)
            {
                iconTexture.mainTexture = textures.GetTexture(HeroPathPVENodeType.AddHero.ToString());
            }
            else if (_data.NodeType == HeroPathPVENodeType.Revive)
            {
                iconTexture.mainTexture = textures.GetTexture(HeroPathPVENodeType.Revive.ToString());
            }
            else if (_data.NodeType == HeroPathPVENodeType.Heal)
            {
                iconTexture.mainTexture = textures.GetTexture(HeroPathPVENodeType.Heal.ToString());
            }
            else if (_data.NodeType == HeroPathPVENodeType.Store)
            {
                iconTexture.mainTexture = textures.GetTexture(HeroPathPVENodeType.Store.ToString());
            }
            else
            {
                iconTexture.mainTexture = null;
            }
        }

        /// <summary>
        /// Resolves the enemy id through HeroPathPVEDefined to a section and level, then to a level
        /// definition, and shows the first monster found in it. A zero enemy id or a non-enemy type
        /// leaves the view empty.
        /// </summary>
        void ShowEnemy()
        {
            if (_data.NodeType == HeroPathPVENodeType.EasyEnmey ||
                _data.NodeType == HeroPathPVENodeType.HardEnmey)
            {
                if (_data.enmeyId != 0)
                {
                    var data = HeroPathPVEDefined.GetInstance().GetEnemeyDef(_data.enmeyId);
                    var eDef = DuplicateDefined.GetInstance().GetLevelDefinition(data.sectionId, data.levelId);
                    var m = GetBoss(eDef);
                    // A beaten enemy gets no animation and is drawn grey; an unbeaten one loops
                    // its idle animation.
                    if (_data.isPassed)
                    {
                        SetState(string.Empty);
                    }
                    else
                    {
                        SetState("idle");
                    }

                    // SetState runs before InitNew so the stored state is ready when InitNew
                    // receives it as its last argument.
                    _enemyModel.sortingOrderOffset = 2;
                    _enemyModel.InitNew(m.unitId, m.rank, 70f, null, null, _state);
                    _enemyModel.isSetGray = _data.isPassed;
                }
                else
                {
                    _enemyModel.Clear();
                }
            }
            else
            {
                _enemyModel.Clear();
            }
        }

        /// <summary>
        /// Scans waves in order and, inside each wave, spawners in order, returning the first
        /// non-null monster definition; null entries at any level are skipped, and a level with no
        /// monster yields null.
        /// </summary>
        MonsterDefinition GetBoss(LevelDefinition levelDef)
        {
            if (levelDef != null && levelDef.waveList != null)
            {
                for (int i = 0; i < levelDef.waveList.Length; ++i)
                {
                    var wave = levelDef.waveList[i];
                    if (wave != null && wave.spawnerList != null)
                    {
                        for (int j = 0; j < wave.spawnerList.Length; ++j)
                        {
                            var spawner = wave.spawnerList[j];
                            if (spawner != null && spawner.monsterDef != null)
                            {
                                return spawner.monsterDef;
                            }
                        }
                    }
                }
            }
            return null;
        }
        //设置角色状态
        void SetState(string state)
        {
            // Stores the state for the next InitNew and, if the view already has a Spine animator,
            // applies it at once: a name loops on track 0, and an empty string clears that track.
            _state = state;
            // The animator is read from UIModelView's private field named _animator, so that field
            // name must stay in step with this string.
            Spine.Unity.SkeletonAnimation animator = (Spine.Unity.SkeletonAnimation)ClassPrivateTool.GetPrivateField(_enemyModel, "_animator", null);
            if (animator != null)
            {
                if (!string.IsNullOrEmpty(_state))
                {
                    animator.state.SetAnimation(0, _state, true);
                }
                else
                {
                    animator.state.ClearTrack(0);
                }
            }
        }

        /// <summary>
        /// Uses the player's current skin id to find a model; a zero id or an unknown skin clears
        /// the view instead.
        /// </summary>
        void ShowModel()
        {
            uint id = HotfixUserManager.modelId;
            if (id > 0)
            {
                var def = SkinDefined.GetInstance().GetDefinition(id);
                if (def != null)
                {
                    _roleView.sortingOrderOffset = 2;
                    _roleView.Init(def.modelId, 70f);
                }
                else
                {
                    _roleView.Clear();
                }
            }
            else
            {
                _roleView.Clear();
            }
        }

        /// <summary>
        /// A node is revealed if it is past, enterable now, or exactly two groups ahead of the
        /// current one.
        /// </summary>
        public bool NeedShow()
        {
            return HeroPathPVEManager.IsPastNode(_data)
                    || VerifyPos(_data, false)
                    || IsNextNextNode();
        }

        /// <summary>
        /// Differs from NeedShow only in its last test: any node two or more groups ahead stays
        /// visible. With current group 3, a group 5 node is revealed, group 6 and beyond are shown
        /// masked, and a group 4 node that is neither enterable nor past is hidden.
        /// </summary>
        public bool CanSee()
        {
            return HeroPathPVEManager.IsPastNode(_data)
                || VerifyPos(_data, false)
                || After2Level();
        }

        /// <summary>
        /// Picks the one line that matches the index offset from the previous column's chosen node,
        /// mirroring the adjacency rule in VerifyPos, and hides both lines when the offset fits
        /// neither case. For an even group with previous index 2, index 2 shows the down line,
        /// index 3 the up line, and others show none; an odd group uses offsets of minus one and
        /// zero instead.
        /// </summary>
        public void UpdateLine(int curIdx, int lastIdx, int active)
        {
            //奇数在上，偶数在下
            if (_data.group % 2 == 0) //偶数下
            {
                if (curIdx == lastIdx)
                {
                    downLine.gameObject.SetActive(true);
                    downLineSelect.SelectItem(active);
                    upLine.gameObject.SetActive(false);
                }
                else if (curIdx == lastIdx + 1)
                {
                    downLine.gameObject.SetActive(false);
                    upLine.gameObject.SetActive(true);
                    upLineSelect.SelectItem(active);
                }
                else
                {
                    downLine.gameObject.SetActive(false);
                    upLine.gameObject.SetActive(false);
                }
            }
            else
            {
                if (curIdx == lastIdx - 1)
                {
                    downLine.gameObject.SetActive(true);
                    downLineSelect.SelectItem(active);
                    upLine.gameObject.SetActive(false);
                }
                else if (curIdx == lastIdx)
                {
                    downLine.gameObject.SetActive(false);
                    upLine.gameObject.SetActive(true);
                    upLineSelect.SelectItem(active);
                }
                else
                {
                    downLine.gameObject.SetActive(false);
                    upLine.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets the cell up as the start point: with _data null, VerifyPos fails and taps do
        /// nothing, and the avatar stands here only until the first node is entered.
        /// </summary>
        public void InitAsStartPoint()
        {
            spType = START;
            _data = null;
            _debuglabel.gameObject.SetActive(true);
            _debuglabel.text = "起点";
            upLine.gameObject.SetActive(false);
            downLine.gameObject.SetActive(false);
            _showGroup.gameObject.SetActive(true);
            _selectBg.gameObject.SetActive(false);
            unknowMask.SetActive(false);
            _enemyModel.Clear();
            if (HeroPathPVEManager.GetCurrentNode() == null)
            {
                _roleModel.gameObject.SetActive(true);
                ShowModel();
            }
            else
            {
                _roleModel.gameObject.SetActive(false);
            }
            iconTexture.mainTexture = null;
        }

        /// <summary>
        /// 宝箱点
        /// </summary>
        public void InitAsAwardBox(HeroPathPVENode node)
        {
            // Shows the box with its icon and caption and no lines; the highlight appears only
            // while the box is unclaimed and the player is on the boss group, and the avatar moves
            // here once the box is claimed.
            spType = BOX;
            _debuglabel.gameObject.SetActive(true);
            _data = node;
            _debuglabel.text = HeroPathPVENodeType.GetTypeDes(HeroPathPVENodeType.box);
            iconTexture.mainTexture = textures.GetTexture(HeroPathPVENodeType.box.ToString());
            _roleModel.gameObject.SetActive(false);
            _enemyModel.Clear();
            upLine.gameObject.SetActive(false);
            downLine.gameObject.SetActive(false);
            unknowMask.SetActive(false);
            _showGroup.gameObject.SetActive(true);
            uint group = 0;
            var cur = HeroPathPVEManager.GetCurrentNode();
            if (cur != null)
                group = cur.group;

            if (_data.isPassed == false && group == HeroPathPVEManager.BossLevel)
            {
                _selectBg.SetActive(true);
            }
            else
            {
                _selectBg.SetActive(false);
            }

            if (_data.isPassed)
            {
                _roleModel.SetActive(true);
                ShowModel();
            }
        }

        /// <summary>
        /// Handlers are added here and removed in OnDisable with the same delegates, so toggling
        /// the object does not stack duplicate click or node-action handlers.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnClick;
            HeroPathPVEManager.OnNodeAction += OnEnterNodeReqCallback;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnClick;
            HeroPathPVEManager.OnNodeAction -= OnEnterNodeReqCallback;
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// 阵容数据对应
        /// </summary>
        /// <param name="item"></param>
        void OnHandleItemFunc(FightSettingHeroListItem item)
        {
            // Fills each lineup entry with its path state: a dead hero shows zero HP, a living one
            // its path HP ratio, and any hero with a path record gets a fixed half MP bar. Heroes
            // without a record show as alive at full HP with MP untouched, and the icon's name
            // label is blanked through the private _icon field.
            HeroPathHeroInfo heroinfo = null;
            heroinfo = HeroPathPVEManager.GetHeroInfo(item.Info.uid);
            if (heroinfo != null)
            {
                if (heroinfo.isDie)
                {
                    item.isDied = true;
                    item.hpRatio = 0;
                }
                else
                {
                    item.isDied = false;
                    item.hpRatio = heroinfo.hpRatio;
                }

                item.mpRatio = 0.5f;
            }
            else
            {
                item.isDied = false;
                item.hpRatio = 1;
            }
            (ClassPrivateTool.GetPrivateField(item, "_icon", null) as CommonIcon).nameLabel = "";
        }

        /// <summary>
        /// True only for nodes exactly two groups past the current one; with no current node that
        /// means group 2, and a null node never matches.
        /// </summary>
        public bool IsNextNextNode()
        {
            if (_data == null)
                return false;
            var curN = HeroPathPVEManager.GetCurrentNode();
            uint curGrouop = 0;
            if (curN != null)
                curGrouop = curN.group;
            if (_data.group == curGrouop + 1 + 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test widened to any later group; it reads _data.group directly, so _data must
        /// already be set, which Init does before calling CanSee.
        /// </summary>
        public bool After2Level()
        {

            var curN = HeroPathPVEManager.GetCurrentNode();
            uint curGrouop = 0;
            if (curN != null)
                curGrouop = curN.group;
            if (_data.group >= curGrouop + 1 + 1)
            {
                return true;
            }
            return false;
        }

        //检查点是否是当前可以进入的点
        public static bool VerifyPos(HeroPathPVENode data, bool showTip = true)
        {
            // The boss group is enterable from the group before it. The group just above it holds
            // the box, enterable only while unclaimed and while the player is on the boss group.
            // Any other node must be in the next group: with no current node, every group 1 node
            // qualifies; otherwise even groups accept the previous index or one more, and odd
            // groups the previous index or one less. From index 2 of group 3, a group 4 node at
            // index 2 or 3 is enterable.
            var cur = HeroPathPVEManager.GetCurrentNode();
            uint curGroup = 0;
            if (cur != null)
                curGroup = cur.group;

            if (data == null)
                return false;

            if (data.group == HeroPathPVEManager.BossLevel)  //第十层
            {
                if (curGroup == data.group - 1)
                {
                    return true;
                }
            }
            else if (data.group == HeroPathPVEManager.BossLevel + 1)   //boss 宝箱
            {
                if (data.isPassed == false && curGroup == HeroPathPVEManager.BossLevel)
                {
                    return true;
                }
            }
            else if (data.group == curGroup + 1)
            {
                if (curGroup == 0) return true;

                // cur cannot be null here, because a zero current group has already returned just
                // above.
                uint lastIdx = cur.idx;
                if (data.group % 2 == 0)
                {
                    if (data.idx == lastIdx || data.idx == lastIdx + 1) return true;
                }
                else
                {
                    if (data.idx == lastIdx || data.idx == lastIdx - 1) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Taps are refused with a tip while HeroPathPVEManager.isQuick is set, and ignored unless
        /// VerifyPos accepts the node; after that, the cell or node type picks the request or
        /// panel.
        /// </summary>
        void OnClick(GameObject btn)
        {
            if (HeroPathPVEManager.isQuick)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您已一键领取本期奖励,无法操作"), 1f);
                return;
            }
            if (!VerifyPos(_data, true))
            {
                return;
            }
            // The box is identified by spType rather than node type and is claimed directly.
            if (spType == BOX)
            {
                HeroPathPVEManager.ReqGetBox(0);
            }
            else if (_data.NodeType == HeroPathPVENodeType.EasyEnmey ||
                        _data.NodeType == HeroPathPVENodeType.HardEnmey)
            {
                // The opponent panel receives the fight callback, the node and the save callback,
                // in that order.
                UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, new object[] { new System.Action(this.OnClickFightCallback), _data, new System.Action(this.OnClickSaveCallback) });
            }
            else if (_data.NodeType == HeroPathPVENodeType.AddHero)
            {
                //属性加成
                UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEHeroAddPanel, new object[] { _data });
            }
            else if (_data.NodeType == HeroPathPVENodeType.Store)
            {
                // The store panel gets the node itself rather than an argument array.
                UIManager.ShowModule(HotfixUIModuleName.HeroPathPVEStorePanel, _data);
            }
            else if (_data.NodeType == HeroPathPVENodeType.Revive)
            {
                //复活
                string reviveTip = "";
                string healTip = "";
                string desText = LangDefined.GetText("复活");
                // Collects heroes that are dead or at zero HP. If there are any, the panel offers
                // a revive with its tip in the fifth element; if not, the heal tip goes in the
                // seventh element instead.
                List<HeroPathHeroInfo> list = new List<HeroPathHeroInfo>();
                foreach (var info in HeroPathPVEManager.heros)
                {
                    if (info.isDie || info.hpRatio == 0)
                    {
                        list.Add(info);
                    }
                }
                if (list.Count > 0)
                {
                    reviveTip = LangDefined.GetText("将随机从已阵亡的英雄中复活一名");
                }
                else
                {
                    healTip = string.Format(LangDefined.GetText("无英雄阵亡，将回复血量百分比最低英雄{0}的血量"), "100%");
                }

                if (list.Count > 0)
                {
                    UIManager.ShowModule(HotfixUIModuleName.HeroRevivePanel,
                                         new object[] {
                                         new System.Action<object>(this.OnConfirmReviveHero),
                                         _data,
                                         list,
                                         desText,
                                         reviveTip,
                                         "",
                                         "",
                                         LangDefined.GetText("复活") });
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.HeroRevivePanel,
                                         new object[] {
                                         new System.Action<object>(this.OnConfirmReviveHero),
                                         _data,
                                         list,
                                         desText,
                                         "",
                                         "",
                                         healTip,
                                         LangDefined.GetText("复活") });
                }
            }
            else if (_data.NodeType == HeroPathPVENodeType.Heal)
            {
                //回复血量
                string healTip = "";
                healTip = string.Format(LangDefined.GetText("是否回复所有存活英雄{0}的血量"), "30%");
                string desText = LangDefined.GetText("回复");
                List<HeroPathHeroInfo> list = new List<HeroPathHeroInfo>();
                // Builds the heal list over every hero from GetHeroPathPVEAllHeros, using a new
                // full-HP record for any hero the path has not tracked yet, so the panel can show
                // all of them.
                var heros = HeroPathPVEManager.GetHeroPathPVEAllHeros();
                for (int i = 0;i < heros.Count; i++)
                {
                    var item = heros[i];
                    var pathHero = HeroPathPVEManager.heros.Find(p => p.info.uid == item.uid);
                    if (pathHero != null)
                    {
                        list.Add(pathHero);
                    }
                    else
                    {
                        pathHero = new HeroPathHeroInfo();
                        pathHero.info = item;
                        pathHero.hpRatio = 1;
                        list.Add(pathHero);
                    }
                }
                UIManager.ShowModule(HotfixUIModuleName.HeroRevivePanel,
                                     new object[] {
                                     new System.Action<object>(this.OnConfirmHealHero),
                                     _data,
                                     list,
                                     desText,
                                     "",
                                     string.Format(LangDefined.GetText("回复血量{0}"), "30%"),
                                     "",
                                     LangDefined.GetText("全体回复") });
            }
        }

        /// <summary>
        /// Opens the lineup panel in save mode for this mode with a random scene and the enemy
        /// hidden; OnHandleItemFunc fills in each entry's path HP.
        /// </summary>
        void OnClickSaveCallback()
        {
            FightParam p = new FightParam();
            p.fightWayType = (byte)FightWaysType.HeroPathPVE;
            p.showEnemy = false;
            p.goCallBack = new System.Action<FightParam>(this.OnSaveCallBack);
            p.isSaveMode = true;
            p.OnHandleItemFunc = this.OnHandleItemFunc;
            SceneFightDefinition sFDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            p.sceneDef = sFDef;

            UIManager.ShowModule("FightSettingPanel2", p);
        }


        void OnSaveCallBack(FightParam obj)
        {

        }

        void OnClickFightCallback()
        {
            // Counts lineup heroes that qualify: a living path hero whose level meets the project
            // limit or whose uid is above UidAdd, or, failing that, the account hero with the same
            // uid if its level meets the limit.
            FightSettingInfo info = HotFightSettingHandler.heroPathPVEInfo;
            int lvl1Count = 0;
            for (int i = 0; i < info.list.Count; i++)
            {
                var posInfo = info.list[i];
                var hero = HeroPathPVEManager.GetHeroInfo(posInfo.uid);
                if (hero != null && hero.info != null && (!hero.isDie))
                {
                    if (hero.info.level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit || hero.info.uid > HeroPathPVEManager.UidAdd)
                        lvl1Count++;
                }
                else
                {
                    var accountHero = Dalnoro.App.Property.HeroManager.GetInfoByUid(posInfo.uid);
                    if (accountHero != null && accountHero.level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit)
                        lvl1Count++;
                }
            }

            // The skip preference is read once here and reused by the alert's confirm handler.
            bool skip = PrefsManager.GetFightFuncSkip((byte)FightWaysType.HeroPathPVE);
            // Six or more qualifying heroes fight at once; zero sends the player to set a lineup
            // instead of fighting.
            if (lvl1Count < 6)
            {
                if (lvl1Count == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先设置阵容"), 1f);
                    FightParam p = new FightParam();
                    p.fightWayType = (byte)FightWaysType.HeroPathPVE;
                    p.showEnemy = false;
                    p.goCallBack = new System.Action<FightParam>(this.OnSaveCallBack);
                    p.isSaveMode = true;
                    p.OnHandleItemFunc = this.OnHandleItemFunc;
                    SceneFightDefinition sFDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    p.sceneDef = sFDef;

                    UIManager.ShowModule("FightSettingPanel2", p);
                    return;
                }

                // A partial lineup asks for confirmation when the path has more heroes than
                // qualified, unless this alert was muted today. For example, 4 qualifying against
                // 7 path heroes shows the alert, while 4 against 4 fights directly.
                if (lvl1Count < HeroPathPVEManager.GetHeroPathPVEHeros().Count)
                {
                    if (!TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)(NoPromptAlertType.HeroPathPVE), 0)))//传type值用于查询
                    {
                        string tips = LangDefined.GetText("队伍中存在尚未出战的英雄，是否确认战斗");

                        AlertInfo ai = new AlertInfo();
                        ai.title = LangDefined.GetText("提示");
                        ai.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)NoPromptAlertType.HeroPathPVE, 0u, true };//extradata：文本、type、参数、是否显示今日不再提示复选框
                        ai.message = tips;
                        // Confirming sends the same fight request and closes the same panel as the
                        // direct path below.
                        ai.OnConfirm = delegate (object p)
                        {
                            HeroPathPVEManager.ReqFightNode(_data.idx, skip);
                            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, true);
                        };
                        UIManager.ShowAlert("CanSetStateAlertPanel", ai);
                        return;
                    }
                }
            }
            HeroPathPVEManager.ReqFightNode(_data.idx, skip);
            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, true);
        }

        public void OnEnterNodeReqCallback(uint group, uint idx)
        {
        }

        /// <summary>
        /// Treats the panel's argument as the node and asks the manager to enter it;
        /// OnConfirmReviveHero sends the identical request, so heal and revive differ only in how
        /// the panel was set up.
        /// </summary>
        public void OnConfirmHealHero(object obj)
        {
            var node = obj as HeroPathPVENode;
            HeroPathPVEManager.ReqEnterNode(node.group, node.idx, -1, null);
        }

        public void OnConfirmReviveHero(object obj)
        {
            var node = obj as HeroPathPVENode;
            HeroPathPVEManager.ReqEnterNode(node.group, node.idx, -1, null);
        }
    }
}
