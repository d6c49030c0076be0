/*
 * Shared helpers and UI item scripts. The static utilities map a saved fight choice to a mirror
 * slot, convert between bet tier indexes and coin amounts from the project's
 * immortalArray_coinsBet table, scale a boss limit, and read a mirror's stored total fight power.
 * VirtualDreamRotateShow lays pooled level items out on a circular arc driven by a drag angle,
 * recycling items that leave the visible index window. The activity task group rebuilds its scroll
 * list from the current activity's children and reacts to activity events. The two arena items
 * wire head-click, help and formation buttons, choosing panels by fight way type or typeFlag.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Util
{
    public static class ImmortalArrayUtil
    {
        public static System.Action OnAttackIndexChange;
        /// <summary>
        /// Stored values 111, 112 and 113 map to slots 0, 1 and 2; any other value also returns 0.
        /// </summary>
        public static int GetMirrorIndex(int attackFightWayType)
        {
            switch (HotfixPlayerPrefsUtil.GetImmortalFightIndex(attackFightWayType))
            {
                case 111://左包
                    {
                        return 0;
                    }
                case 112://中包
                    {
                        return 1;
                    }
                case 113://右包
                    {
                        return 2;
                    }
            }
            return 0;
        }
        //获取实际投注数量
        public static int GetSupportNumByIndex(int i)
        {
            // Returns the coin amount of bet tier i. For a table {100,500,1000}, i=1 gives 500 and
            // i=3 gives 0. An empty table also gives 0 but logs an error first.
            int[] infos = HotProjectDefined.immortalArray_coinsBet;

            if (infos.Length == 0)
            {
                Debug.LogError("project.xml 档位节点为空");
                return 0;
            }

            if (i >= infos.Length || i < 0)
            {
                return 0;
            }
            else
            {
                return infos[i];
            }
        }
        /// <summary>
        /// Reverse of GetSupportNumByIndex: the first tier whose amount equals num. For
        /// {100,500,1000}, 500 gives 1 and 300 gives -1. An empty table returns 0, the same value
        /// as a match on the first tier.
        /// </summary>
        public static int GetSupportIndexByNum(int num)
        {
            int[] infos = HotProjectDefined.immortalArray_coinsBet;

            if (infos.Length == 0)
            {
                Debug.LogError("project.xml 档位节点为空");
                return 0;
            }
            for(int i = 0; i < infos.Length; i++)
            {
                if (infos[i] == num)
                {
                    return i;
                }
            }
            return -1;  
        }

        /// <summary>
        /// Rounds down, e.g. all=7, parm=0.5 gives 3.5, which becomes 3.
        /// </summary>
        public  static int GetBossLimit(int all,float parm)
        {
            return Mathf.FloorToInt(all * parm);
        }

        /// <summary>
        /// The total is not recomputed from the heroes. It is read as a string stored under
        /// "MirrorAllFight" on the first hero.
        /// </summary>
        public static long GetFightPower(FightMirrorInfo mirror)
        {
            if (mirror == null)
            {
                return 0;
            }
            // A null mirror, an empty hero list, a missing key or a value that parses to 0 all end
            // at the final return 0.
            if (mirror.heroList.Count > 0 && mirror.heroList[0].passHotData.ContainsKey("MirrorAllFight"))
            {
                string str = mirror.heroList[0].passHotData["MirrorAllFight"];

                long fight = str.ToLong();
                if (fight != 0)
                {
                    return fight;
                }
                  
            }
            return 0;
        }
    }
}

namespace Dalnoro.Module
{
    #region 魔塔选择
    /// <summary>
    /// One level entry in the circular picker. VirtualDreamRotateShow pools it, positions it and
    /// rotates it.
    /// </summary>
    public class VirtualDreamlandChooseLevelItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// int.MinValue until Show runs; afterwards it is the item's index into the owner's info
        /// list, which recycling and UpdateAll rely on.
        /// </summary>
        public int DataIndex = int.MinValue;
        public System.Action<int> OnClickCallback;

        private UILabel _nameLabel;
        private Transform _rotateContain;
        private GameObject _selectSprite;
        private GameObject _normalSprite;
        private GameObject _unenbledSprite;

        /// <summary>
        /// Find returns null for a missing child, so each of these paths must exist in the prefab
        /// or the following member access throws.
        /// </summary>
        public override void Awake()
        {
            _nameLabel = transform.Find("NumberLabel").GetComponent<UILabel>();
            _rotateContain = transform.Find("rotateContain");
            _selectSprite = transform.Find("rotateContain/Select").gameObject;
            _normalSprite = transform.Find("rotateContain/Nomor").gameObject;
            _unenbledSprite = transform.Find("rotateContain/Dead").gameObject;
        }

        /// <summary>
        /// State comes from comparing level ids with curLevel. With curLevel id 5, id 3 shows Dead,
        /// id 5 shows Select and id 8 shows Nomor. With no current level, every item shows as
        /// selected.
        /// </summary>
        public void Show(LevelDefinition data, LevelDefinition curLevel,int dataIndex)
        {
            _nameLabel.text = data.name;
            DataIndex = dataIndex;
           
            if (curLevel != null)
            {
                _unenbledSprite.SetActive(data.id < curLevel.id);
                _normalSprite.SetActive(data.id > curLevel.id);
                _selectSprite.SetActive(data.id == curLevel.id);
            }
            else
            {
                _unenbledSprite.SetActive(false);
                _selectSprite.SetActive(true);
                _normalSprite.SetActive(false);
            }
        }

        /// <summary>
        /// UpdateItemPos passes the same angle it used for the item's position, so the item turns
        /// to follow its place on the arc.
        /// </summary>
        public void SetRotate(float angle)
        {
            _rotateContain.transform.rotation = Quaternion.Euler(0, 0, -angle);
        }

        /// <summary>
        /// Reports the list index, not the level id.
        /// </summary>
        public void OnClickBtn(GameObject gameObject)
        {
            OnClickCallback?.Invoke(DataIndex);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removing on disable and adding on enable keeps one click handler per enabled period
            // as pooled items are toggled.
            UIEventListener.Get(_rotateContain).onClick -= OnClickBtn;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_rotateContain).onClick += OnClickBtn;
        }

        public override void Start()
        {
        }
    }
    /// <summary>
    /// Drag-driven circular level picker. curAngle decides which window of info indexes is visible,
    /// and each visible item sits on a circle of radius radio. Items leaving the window go back to
    /// a stack pool and are reused.
    /// </summary>
    public class VirtualDreamRotateShow : IGameHotFixItemInterface
    {
        public System.Action<int> OnClickItem;
        public Transform dragArea;
        public Transform Bg;
        public GameObject ItemPrefab;
        /// <summary>
        /// Wheel rotation in degrees; one angelStep corresponds to one list index.
        /// </summary>
        private float curAngle;
        private int curIndex;
        public LevelDefinition curDef;

        /// <summary>
        /// Defaults for the window size, degrees per item, circle radius and an angle added to
        /// every item; Awake can override all four from UIData.
        /// </summary>
        public int showNum = 10;
        public float angelStep = 17.5f;
        public float radio = 220f;
        public float angleOffset = -36f;

        public List<LevelDefinition> info = new List<LevelDefinition>(); 

        /// <summary>
        /// Hidden items waiting for reuse. GetItem pops from here before instantiating anything.
        /// </summary>
        public Stack<VirtualDreamlandChooseLevelItem> ItemScriptsPool = new Stack<VirtualDreamlandChooseLevelItem>();

        /// <summary>
        /// showItems and ShowItemDic always describe the same visible set, keyed by DataIndex.
        /// RecycleItem and CheckAndShow update both together.
        /// </summary>
        public List<VirtualDreamlandChooseLevelItem> showItems = new List<VirtualDreamlandChooseLevelItem>();

        public Dictionary<int, VirtualDreamlandChooseLevelItem> ShowItemDic = new Dictionary<int, VirtualDreamlandChooseLevelItem>();

        public Transform itemContain;

        /// <summary>
        /// The parameter is a fractional index, not an angle. For example, 2 with a step of 17.5
        /// gives 35 degrees, then the layout is redone.
        /// </summary>
        public void SetAngle(float curIndex)
        {
            curAngle = curIndex * angelStep;
            Update();
        }

        public int CurIndex
        {
            get
            {
                return curIndex;
            }
        }

        /// <summary>
        /// Degrees of rotation per unit of drag delta.
        /// </summary>
        public float DragPower = 0.1f;
        
        public override void Awake()
        {
            itemContain = transform.Find("RightItems");
            dragArea = transform.Find("dragArea");
            var data = transform.GetComponent<UIData>();
            if(data!=null)
            {
                angelStep = data.GetValueByKey("AngleStep", 17.5f);
                radio = data.GetValueByKey("Radio", 220);
                angleOffset = data.GetValueByKey("AngleOffset", -36);
                // The float value is truncated to int.
                showNum = (int)data.GetValueByKey("ItemNum", 10);
            }           
        }

        /// <summary>
        /// ItemPrefab and itemContain must be set before the pool first runs dry. OnClickItem is
        /// copied into the item at creation, so assigning OnClickItem later does not reach items
        /// already made. Popped items are still inactive; the caller activates them.
        /// </summary>
        public VirtualDreamlandChooseLevelItem GetItem()
        {
            if (ItemScriptsPool.Count == 0)
            {
                var item = UnityEngine.Object.Instantiate(ItemPrefab, itemContain).AddComponent<HotfixItem>();
                item.InitWithHotfixName("VirtualDreamlandChooseLevelItem");
                (item.panel as VirtualDreamlandChooseLevelItem).OnClickCallback = OnClickItem;
                return  item.panel as VirtualDreamlandChooseLevelItem;
            }
            else
            {
                return ItemScriptsPool.Pop();
            }
        }

        /// <summary>
        /// Only resets the angle and swaps the list. Items already on screen keep their old content
        /// until Update, UpdateAll or SetAngle runs.
        /// </summary>
        public void Init(List<LevelDefinition>  infoList)
        {
            curAngle = 0;
            info = infoList;
        }

        /// <summary>
        /// Redraws visible items in place, e.g. after curDef changes. Every visible DataIndex must
        /// still be valid in info.
        /// </summary>
        public void UpdateAll()
        {
            foreach(var item in showItems)
            {
                item.Show(info[item.DataIndex],curDef, item.DataIndex);
            }
        }

        public void Update()
        {
            // Index of the item at the current angle. With step 17.5, angle 40 gives
            // floor(2.28)=2, and angle -5 gives -1, which the clamp below raises to 0.
            curIndex = Mathf.FloorToInt((float)(curAngle / angelStep));
            if (info.Count == 0)
            {
                return;
            }
            if (curIndex  < 0)
            {
                curIndex = 0;
            }

            if (curIndex >= info.Count)
            {
                curIndex = info.Count - 1;
            }

            int minShowIndex,maxShowIndex;
            // Odd showNum centres the window: 5 with curIndex 4 shows 2..6. Even showNum puts one
            // more before than after: 10 with curIndex 4 gives max(-1,0)=0 up to 8. Near either
            // end the window is clipped, so fewer items show.
            if (showNum % 2 == 1)
            {
                minShowIndex = Mathf.Max(curIndex - (showNum - 1) / 2,0);
                maxShowIndex = Mathf.Min(curIndex + (showNum - 1) / 2, info.Count - 1);
            }
            else
            {
                minShowIndex = Mathf.Max(curIndex - showNum / 2,0);
                maxShowIndex = Mathf.Min(curIndex + showNum / 2-1, info.Count-1);
            }
            // Recycling first fills the pool that CheckAndShow draws from. Positions are set last,
            // once the visible set is final.
            RecycleItem(minShowIndex, maxShowIndex);
            CheckAndShow(minShowIndex, maxShowIndex);
            UpdateItemPos();
        }

        //回收
        public void RecycleItem(int minShowIndex,int maxShowIndex)
        {
            // Walks backwards because RemoveAt shifts the later elements down.
            for(int i = showItems.Count -1; i >= 0; i--)
            {
                if( showItems[i].DataIndex < minShowIndex|| showItems[i].DataIndex > maxShowIndex)
                {
                    ItemScriptsPool.Push(showItems[i]);
                    showItems[i].gameObject.SetActive(false);
                    ShowItemDic.Remove(showItems[i].DataIndex);
                    showItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Indexes that already have an item are left as they are and not redrawn. Only indexes
        /// missing from ShowItemDic get an item and a Show call.
        /// </summary>
        public void CheckAndShow(int minShowIndex, int maxShowIndex)
        {
            for (int index = minShowIndex;index <= maxShowIndex; index++)
            {
                if (ShowItemDic.TryGetValue(index,out var item ))
                {
                    if (item == null)
                    {
                        Debug.LogError("字典返回为空");
                        item = GetItem();
                        ShowItemDic.Add(index, item);
                        showItems.Add(item);
                        item.gameObject.SetActive(true);
                        item.Show(info[index],curDef, index);
                    }
                }
                else
                {
                    item = GetItem();
                    ShowItemDic.Add(index, item);
                    showItems.Add(item);
                    item.gameObject.SetActive(true);
                    item.Show(info[index], curDef, index);
                }
            }
        }

        public void UpdateItemPos()
        {
            foreach(var item in showItems)
            {
                // The angle counts clockwise from straight up. With curAngle 0, index 0, offset
                // -36 and radius 220, x is about -129.3 and y about 178.0. Raising curAngle by one
                // step moves every item back by one slot.
                var x =  Mathf.Sin((-curAngle + item.DataIndex * angelStep + angleOffset) * Mathf.Deg2Rad )  * radio;
                var y =  Mathf.Cos((-curAngle + item.DataIndex * angelStep + angleOffset) * Mathf.Deg2Rad) * radio;
                item.transform.localPosition = new Vector3(x, y, 0);
                item.SetRotate(-curAngle + item.DataIndex * angelStep + angleOffset);
            }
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

        public void OnDrag(GameObject go, Vector2 delta)
        {
            // Summing x and y lets horizontal and vertical drags both turn the wheel. A delta of
            // (10,0) at power 0.1 lowers the angle by 1 degree. Only the angle changes here;
            // positions refresh on the next Update.
            float delt = delta.x + delta.y;
            curAngle += -(delt) * DragPower;
        }
    }
    #endregion

    #region 药剂师
    /// <summary>
    /// 药剂师任务组
    /// </summary>
    public class ActivityDoctorLabTaskGroupExtend : IGameHotFixItemInterface
    {
        #region UIReference
        private ActivityDoctorLabTaskSv _taskSv;
        #endregion

        #region var
        private Dalnoro.App.Activity.ActivityDoctorLabData _doctorData;
        private Dalnoro.App.Activity.ActivityInfo _curActivityTask;
        #endregion

        /// <summary>
        /// Builds the task scroll view from the PrefabMount item prefab. Its panel sits one depth
        /// above the parent panel so the list draws over it.
        /// </summary>
        public override void Awake()
        {
            var groupPre = transform.GetComponent<PrefabMount>().GetGameObject("ActivityDoctorLabTaskItem");
            _taskSv = transform.Find("TaskGroup/TaskScroll").AddComponent<ActivityDoctorLabTaskSv>();
            _taskSv.GetComponent<UIPanel>().depth = transform.GetComponentInParent<UIPanel>().depth + 1;
            _taskSv.ConfigScrollView(groupPre, Dalnoro.App.UI.ArrangeDirection.Vertical, 166, 105);
            _taskSv.immediatelyNum = 10;
            _taskSv.GetComponent<UIPanel>().addOrder = 6;
        }

        /// <summary>
        /// Only the first activity is used. For a null or empty list, the scroll view is cleared,
        /// but the earlier task and data stay set, so later refreshes and award events still use
        /// them.
        /// </summary>
        public void Init(List<Dalnoro.App.Activity.ActivityInfo> activityList, Dalnoro.App.Activity.ActivityDoctorLabData data)
        {
            if (activityList == null || activityList.Count <= 0)
            {
                _taskSv.Init(null);
                return;
            }
            _curActivityTask = activityList[0];
            _doctorData = data;
            RefreshList();
        }
        /// <summary>
        /// 刷新任务列表
        /// </summary>
        public void RefreshList()
        {
            // Does nothing until Init has stored a task. Otherwise it rebuilds the list from
            // scratch on every call.
            if (_curActivityTask == null)
            {
                return;
            }
            var itemInfoList = new List<ActivityDoctorLabTaskItemInfo>();
            var pList = Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetListById(_curActivityTask);
            // The current reward sequence, as text, that each task's passHotData is compared with
            // below.
            var curSequce = Dalnoro.App.Util.ActivityRewardShowUtil.GetSequence(_curActivityTask).ToString();
            for (int i = 0; i < _curActivityTask.definition.childList.Count; i++)
            {
                var def = _curActivityTask.definition.childList[i];
                var itemInfo = new ActivityDoctorLabTaskItemInfo();
                // Pairs each child definition with the prize entry that has the same subId;
                // List.Find gives null when none matches.
                itemInfo.Init(_curActivityTask, _doctorData, pList.Find(x => x.subId == def.subId));
                // Tasks without a prize entry, or from a different sequence, are left out of the
                // list.
                if (itemInfo.pInfo != null && Dalnoro.App.Util.ActivityRewardShowUtil.IsEqualSequce(curSequce , itemInfo.pInfo.Definition.passHotData))
                {
                    itemInfoList.Add(itemInfo);
                }
            }
            _taskSv.Init(itemInfoList);
            _taskSv.SortItemInfo();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Unsubscribing on disable keeps a hidden panel from reacting to activity events.
            Dalnoro.App.Activity.ActivityManager.OnGetActivityListInfo -= OnActivityZeroInit;
            Dalnoro.App.Activity.ActivityManager.OnGetActivityAwardEvent -= OnActivityAwardReceive;
        }

        public override void OnEnable()
        {
            Dalnoro.App.Activity.ActivityManager.OnGetActivityListInfo += OnActivityZeroInit;
            Dalnoro.App.Activity.ActivityManager.OnGetActivityAwardEvent += OnActivityAwardReceive;
        }

        #region EventCB
        private void OnActivityAwardReceive(uint id, uint subId, string type)
        {
            // Matches against both ids; nothing is done until Init has set _curActivityTask and
            // _doctorData.
            if (_curActivityTask != null && (id == _curActivityTask.id || id == _doctorData.activityId))
            {
                // When the row is found, the award animation panel opens at that row's icon
                // position. The list is re-sorted either way.
                var item = _taskSv.GetItem(subId);
                if (item != null)
                {
                    Dalnoro.App.UI.UIManager.ShowModule("ActivityDoctorLabTaskGetAwardAnimPanel", item.transform.Find("Tween/ExpIcon").position);
                }
                _taskSv.SortItemInfo();
            }

        }

        /// <summary>
        /// A fresh activity list from the manager rebuilds all rows.
        /// </summary>
        private void OnActivityZeroInit()
        {
            RefreshList();
        }
        #endregion

        public override void Start()
        {
        }
    }
    #endregion

    #region 擂台
    public class ArenaRecordItemExtend : IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by Init; clicks do nothing while it is null.
        /// </summary>
        private Dalnoro.App.Arena.ArenaRecordInfo _info;

        public override void Awake()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnHeadClick;
            // Also dropping the reply handler means a disabled item ignores a user-info reply that
            // is still pending.
            Dalnoro.App.User.UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnHeadClick;
        }

        public void Init(Dalnoro.App.Arena.ArenaRecordInfo info)
        {
            _info = info;
        }

        #region ButtonEvent
        private void OnHeadClick(GameObject go)
        {
            if (_info != null)
            {
                // Robots and the player's own record do not open a profile.
                if (Dalnoro.Enums.ProjectSetting.IsRobot(_info.userId) || _info.userId == Dalnoro.App.User.UserManager.roleId)
                {
                    return;
                }
                // 玩家信息请求后回调：展示玩家信息
                Dalnoro.App.User.UserManager.OnUserInfoResult -= OnUserInfoResult;
                // Removing before adding means repeated clicks leave a single subscription.
                Dalnoro.App.User.UserManager.OnUserInfoResult += OnUserInfoResult;
                //点击查看玩家信息请求服务器可展示玩家的竞技场阵容
                if (_info.fightWayType == 50)
                {
                    // Fight way type 50 also requests the other player's formations before asking
                    // for user info.
                    Dalnoro.App.FairArena.FairArenaManager.ReqOtherFormations((uint)_info.userId);
                }
                Dalnoro.App.User.UserManager.RequestUserInfo(_info.userId);
            }
        }

        private void OnUserInfoResult(Dalnoro.App.User.UserInfo obj)
        {
            // Unsubscribes on the first reply, even one for a different user, so only that one
            // reply is ever handled.
            Dalnoro.App.User.UserManager.OnUserInfoResult -= OnUserInfoResult;
            if (_info.userId == obj.userId)
            {
                // Types 15, 23 and 50 open their own panel with their own arguments; any other
                // type opens nothing.
                if (_info.fightWayType == 15)
                {
                    Dalnoro.App.UI.UIManager.ShowModule("UserOtherInfoPanel", obj, false, 14);
                }
                else if (_info.fightWayType == 23)
                {
                    Dalnoro.App.UI.UIManager.ShowModule("UserOtherInfoPanel", obj, false, new int[3] { 23, 24, 0 });
                }
                else if (_info.fightWayType == 50)
                {
                    Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.FairArenaLineupPanel, obj);
                }
            }
        }
        #endregion

        public override void Start()
        {
        }
    }
    public class ArenaSelectItemExtend : IGameHotFixItemInterface
    {
        #region UIReference
        private Transform formationBtn;
        private Transform formationBtn2;
        private Transform _helpButton;
        #endregion

        /// <summary>
        /// Chooses what Init and the button handlers do. It is compared with the ArenaSelectFlag
        /// and HotArenaSelectFlag constants and must be set before Init.
        /// </summary>
        public byte typeFlag;

        /// <summary>
        /// Created the first time Init runs with the TeamArena flag, then reused.
        /// </summary>
        TeamArenaSelectItemExtend teamArena;
        public override void Awake()
        {
            formationBtn = transform.Find("FormationButton");
            formationBtn2 = transform.Find("FormationButton2");
            _helpButton = transform.Find("HelpButton");
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// TopArena shows both formation buttons. TeamArena hands the transform to the helper and
        /// enables it. Other flags leave the buttons as the prefab has them.
        /// </summary>
        public void Init()
        {
            if (typeFlag == HotArenaSelectFlag.TopArena)
            {
                formationBtn.gameObject.SetActive(true);
                formationBtn2.gameObject.SetActive(true);
           }
           else if (typeFlag == ArenaSelectFlag.TeamArena)
            {
                if (teamArena == null)
                {
                    teamArena = new TeamArenaSelectItemExtend();
                }
                teamArena.Init(this.transform);
                teamArena.OnEnable();               
            }
        }

        public override void OnDisable()
        {
            // Each button is optional, so Find may have returned null; every listener is removed
            // only if its button exists.
            if (formationBtn != null)
            {
                UIEventListener.Get(formationBtn).onClick -= OnFormationBtnClick;
            }
          
            if (formationBtn2 != null)
            {
                UIEventListener.Get(formationBtn2).onClick -= OnFormationBtnClick2;
            }

            if (_helpButton != null)
            {
                UIEventListener.Get(_helpButton.gameObject).onClick -= OnHelpClick;
            }
            teamArena?.OnDisable();
        }

        /// <summary>
        /// The team arena helper is not re-enabled here; only Init enables it.
        /// </summary>
        public override void OnEnable()
        {
            if (formationBtn != null)
            {
                UIEventListener.Get(formationBtn).onClick += OnFormationBtnClick;
            }
           
            if (formationBtn2 != null)
            {
                UIEventListener.Get(formationBtn2).onClick += OnFormationBtnClick2;
            }

            if (_helpButton != null)
            {
                UIEventListener.Get(_helpButton.gameObject).onClick += OnHelpClick;
            }
        }

        #region ButtonEvent
        /// <summary>
        /// Each known flag opens the help panel with its own text entry; unmatched flags do
        /// nothing.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {
            if (typeFlag == ArenaSelectFlag.Arena)
            {
                Dalnoro.App.UI.UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("ArenaHelp"));
            }
            else if (typeFlag == ArenaSelectFlag.Arena3v3)
            {
                Dalnoro.App.UI.UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("TreviChampionHelp"));
            }
            else if (typeFlag == ArenaSelectFlag.TeamArena)
            {
                Dalnoro.App.UI.UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("TeamArena"));
            }
            else if(typeFlag == HotArenaSelectFlag.TopArena)
            {
                Dalnoro.App.UI.UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("TopArenaHelp"));
            }
            else if (typeFlag == HotArenaSelectFlag.HeroPath)
            {
                
                Dalnoro.App.UI.UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("OldHeroPathHelp"));
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Every branch opens its formation screen only when LevelOpenVerify reports the function
        /// open. TeamArena first asks the handler for the formation. TopArena goes through
        /// TopArenaCheck instead.
        /// </summary>
        private void OnFormationBtnClick(GameObject go)
        {
            if (typeFlag == ArenaSelectFlag.Arena)
            {
                if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.ARENA))
                {
                    Dalnoro.App.UI.UIManager.ShowModule("FightSettingPanel2", new Dalnoro.App.Fight.FightParam((int)Dalnoro.Enums.UnitFightWayType.ARENA));
                }
            }
            else if (typeFlag == ArenaSelectFlag.Arena3v3)
            {
                if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.Arena_3V3))
                {
                    Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.UIModuleName.ChampionArenaFormationPanel, new Dalnoro.App.Fight.FightParam()
                    {
                        isSaveMode = true,
                        fightWayType = ArenaManager.championHandler.formationIds[0]
                    });
                }
            }
            else if (typeFlag == ArenaSelectFlag.TeamArena)
            {
                if (Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.TEAM_ARENA))
                {
                    Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.GetFormation();
                    Dalnoro.App.UI.UIManager.ShowModule("FightSettingPanel2", new Dalnoro.App.Fight.FightParam((int)Dalnoro.Enums.UnitFightWayType.TEAM_ARENA));
                }
            }
            else if(typeFlag == Dalnoro.Hotfix.HotArenaSelectFlag.TopArena)
            {
                if (TopArenaCheck())
                    Dalnoro.App.UI.UIManager.ShowModule("FightSettingPanel2", new Dalnoro.App.Fight.FightParam()
                    {
                        isSaveMode = true,
                        fightWayType = Dalnoro.Enum.HotfixFightWayType.TopAreanaFight
                    });
            }
        }

        /// <summary>
        /// The second formation button acts only for TopArena and opens the formation panel with
        /// fight way type 37.
        /// </summary>
        private void OnFormationBtnClick2(GameObject go)
        {
            if (typeFlag == Dalnoro.Hotfix.HotArenaSelectFlag.TopArena)
            {
                if (TopArenaCheck())
                    Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.TopArenaFormationPanel, new Dalnoro.App.Fight.FightParam {
                        isSaveMode = true,
                        fightWayType = 37
                    });
            }
        }

        /// <summary>
        /// Returns true when the player is not among the champions, or is among them and the match
        /// state is Guess. In any other case it shows the alert and returns false.
        /// </summary>
        bool TopArenaCheck()
        {
            Dalnoro.App.Arena.TopArenaChampionInfo info;
            if (Dalnoro.App.Arena.HotfixArenaManager.topArenaHandler.HasSelfInChampion(out info))
            {
                if (Dalnoro.App.Util.TopArenaUtil.GetMatchState(info.Time) == (int)Dalnoro.App.Util.TopArenaState.Guess)
                    return true;
            }
            else
            {
                return true;
            }
            Dalnoro.App.UI.UIManager.ShowAlert("DefaultAlertPanel", Dalnoro.Defined.LangDefined.GetText("您是参赛选手，竞猜期间阵容已被锁定，无法修改。"));
            return false;
        }
        #endregion
    }
    #endregion
}
