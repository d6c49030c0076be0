/*
 * Drives the in-game panel for one homeworld room: it shows the room's placed furniture, the
 * resident hero, score and coin figures, and arrows for stepping between rooms. Awake looks up
 * every child widget and builds one FurnitureGroup per furniture type. Init must run after Awake
 * because it reads those lookups, and it is called again for each arrow step. OnEnable and
 * OnDisable add and remove the same set of click handlers, manager events and a per-second tick.
 * Manager callbacks collect changed furniture types in ChangeFurniureList, and those slots are
 * replayed with tweens once the set-item panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;
using Dalnoro.App.Property;


namespace Dalnoro.Module
{

    /// <summary>
    /// Each furniture slot lives in furnitureGroups at index (type - 1). Coin display state is kept
    /// between ticks in lastCoin and _playValueChange.
    /// </summary>
    class HomeworldRoomPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Furniture types changed while the set-item panel was open, with no duplicates.
        /// showChangeContine reads the list and then clears it.
        /// </summary>
        public List<int> ChangeFurniureList = new List<int>();
        /// <summary>
        /// Seven slots. Each slot is addressed by its FurnitureType value minus one, so type 1 is
        /// at index 0.
        /// </summary>
        public FurnitureGroup[] furnitureGroups;

        public UIModelView modelView;

        private GameObject leftBtn;
        private GameObject rightBtn;

        public GameObject roleEmpty;

        public GameObject roleClick;

        public HomeworldInfo showInfo;
        /// <summary>
        /// Static, so every instance shares it; it holds the index of the last room passed to Init.
        /// </summary>
        public static int roomIdx;
        private HomeworldRoomInfo _roomInfo;
        /// <summary>
        /// Floored coin value from the previous tick. RefreshTime compares it with the current
        /// value to decide whether to animate.
        /// </summary>
        public int lastCoin;

        private Transform socreTips;
        private UILabel _tipScoreLabel;
        private UILabel _tipScoreAllLabel;
        private UILabel _tipScoreNextAllLabel;
        private UILabel _tipScoreNextDesLabel;
        private UILabel _tipCoinLabel;
        private UILabel _tipNextCoinLabel;
        private UILabel _tipCoinLimitLabel;
        private UILabel _tipCoinLimitNextLabel;
        private GameObject _tipsClickMask;

        private GameObject _tipsBtn;

        private UIGrid _rightBtnGrid;

        private GameObject _rightBottomGroup;

        private GameObject _leftBottomGroup;
        
        #region AutoGenerate


        private UILabel _RoomNameLabel;

        private Transform _WindowGroup;
        private Transform _DeskGroup;
        private Transform _ChairGroup;
        private Transform _CabinetGroup;
        private Transform _BedGroup;
        private Transform _CenterGroup;
        private UILabel _lockLabel;
        private Transform _GroundGroup;
        private Transform _WallGroup;


        private UILabel _scoreLabel;
        private UILabel _allScoreLabel;
        private GameObject _RoomListBtn;
        private UILabel _homeworldCoinLabel;
        private UILabel _homeworldCoinGetLabel;
        private GameObject _GetCoinBtn;
        private UILabel _nowGetCoinLabel;
        private GameObject _SetItemBtn;
        private GameObject _SetHeroBtn;
        private GameObject _ShopBtn;
        private GameObject _detailBtn;
        private Transform _PeopleGroup;
        /// <summary>
        /// Caches child widgets by hierarchy path. A path that is missing makes Find return null,
        /// and the chained GetComponent or gameObject access then throws.
        /// </summary>
        private void Awake2()
        {
            // Raises the Title sub-panel's draw order by 3 so the room name stays above the room
            // content.
            UIUtil.UpdatePanelOrder(transform.Find("Title").GetComponent<UIPanel>(), 3);
            this._RoomNameLabel = transform.Find("Title/_RoomNameLabel").GetComponent<UILabel>();
            this._WindowGroup = transform.Find("_WindowGroup");
            this._DeskGroup = transform.Find("_DeskGroup");
            this._ChairGroup = transform.Find("_ChairGroup");
            this._CabinetGroup = transform.Find("_CabinetGroup");
            this._BedGroup = transform.Find("_BedGroup");
            this._CenterGroup = transform.Find("_CenterGroup");
            this._lockLabel = transform.Find("_CenterGroup/Pos1/Lock/Lock/Label/_lockLabel").GetComponent<UILabel>();
            this._GroundGroup = transform.Find("_GroundGroup");
            this._WallGroup = transform.Find("_ WallGroup");
                this._scoreLabel = transform.Find("LeftBottomGroup/_scoreLabel").GetComponent<UILabel>();
            this._allScoreLabel = transform.Find("_allScoreLabel").GetComponent<UILabel>();
            this._RoomListBtn = transform.Find("LeftBottomGroup/_RoomListBtn").gameObject;
			this._homeworldCoinLabel = transform.Find("RightBottomGroup/_homeworldCoinLabel").GetComponent<UILabel>();
			this._homeworldCoinGetLabel = transform.Find("RightBottomGroup/_homeworldCoinGetLabel").GetComponent<UILabel>();
            this._GetCoinBtn = transform.Find("RightBottomGroup/_GetCoinBtn").gameObject;
					this._nowGetCoinLabel = transform.Find("RightBottomGroup/_GetCoinBtn/_nowGetCoinLabel").GetComponent<UILabel>();
                this._SetItemBtn = transform.Find("RightBtnGrid/_SetItemBtn").gameObject;
                this._SetHeroBtn = transform.Find("RightBtnGrid/_SetHeroBtn").gameObject;
                this._ShopBtn = transform.Find("RightBtnGrid/_ShopBtn").gameObject;
            this._detailBtn = transform.Find("RightBtnGrid/_detailBtn").gameObject;
                this._PeopleGroup = transform.Find("_PeopleGroup");
        }
        #endregion

        public override void Awake()
        {
            // Must run first, because the furniture groups below are built from the transforms
            // this call caches.
            Awake2();
            maskClickClose = false;
            // Each slot is filled by the FurnitureType constant for that group. The SetType loop
            // below touches every index, so all seven slots must be assigned before it runs.
            furnitureGroups = new FurnitureGroup[7];
            furnitureGroups[FurnitureType.Window-1] = (new FurnitureGroup(_WindowGroup));
            furnitureGroups[FurnitureType.Chair-1] = (new FurnitureGroup(_DeskGroup));
            furnitureGroups[FurnitureType.Cabine-1] = (new FurnitureGroup(_CabinetGroup));
            furnitureGroups[FurnitureType.Bed-1] = (new FurnitureGroup(_BedGroup));

            furnitureGroups[FurnitureType.Ground-1] = (new FurnitureGroup(_GroundGroup));
            furnitureGroups[FurnitureType.Wall-1] = (new FurnitureGroup(_WallGroup));
            furnitureGroups[FurnitureType.Ex-1] = (new FurnitureGroup(_CenterGroup));
            // Gives slot i the type i + 1, which keeps each group's type in step with its array
            // index.
            for(int i=0;i<furnitureGroups.Length;++i)
            {
                furnitureGroups[i].SetType(i+1);
            }
            roleEmpty = transform.Find("_PeopleGroup/Empty").gameObject;
            // Adds a new UIModelView component to the role position at Awake; RefreshRole later
            // drives that view.
            modelView = transform.Find("_PeopleGroup/RolePos").AddComponent<UIModelView>();
            leftBtn = transform.Find("Left/_leftArrowBtn").gameObject;
            rightBtn = transform.Find("Right/_RightArrowBtn").gameObject;
            roleClick = transform.Find("_PeopleGroup").gameObject;
            _tipsBtn = transform.Find("LeftBottomGroup/_ScroeListBtn").gameObject;
            _tipScoreLabel = transform.Find("socreTips/_scoreLabel").GetComponent<UILabel>();
            _tipScoreAllLabel = transform.Find("socreTips/_allScoreLabel").GetComponent<UILabel>();
            _tipScoreNextAllLabel = transform.Find("socreTips/_nextScoreLabel").GetComponent<UILabel>();
            _tipScoreNextDesLabel = transform.Find("socreTips/_nextScoreLabel/_nextScoreDesLabel").GetComponent<UILabel>();
            _tipCoinLimitLabel = transform.Find("socreTips/_curCointLimitLabel").GetComponent<UILabel>();
            _tipCoinLimitNextLabel = transform.Find("socreTips/_nextCoinLimitLabel").GetComponent<UILabel>();
            _tipsClickMask = transform.Find("socreTips/ClickMask").gameObject;

            

            socreTips = transform.Find("socreTips");
            _tipCoinLabel = transform.Find("socreTips/_curCoinLabel").GetComponent<UILabel>();
            _tipNextCoinLabel = transform.Find("socreTips/_nextCointLabel").GetComponent<UILabel>();
            _rightBtnGrid = transform.Find("RightBtnGrid").GetComponent<UIGrid>();
            _rightBottomGroup = transform.Find("RightBottomGroup").gameObject;
            _leftBottomGroup = transform.Find("LeftBottomGroup").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Init expects a HomeworldRoomOpenParm. Any other argument becomes null here, and the
            // parm.roomInfo read below then throws.
            HomeworldRoomOpenParm parm = obj as HomeworldRoomOpenParm;


            socreTips.gameObject.SetActive(false);
            _roomInfo = parm.roomInfo;
            showInfo = parm.homeInfo;
            // Room indices start at 1. The left arrow appears only above 1, and the right arrow
            // only below GetRoomCount.
            roomIdx = _roomInfo.idx;
            // Seeds lastCoin so the first RefreshTime tick does not animate from zero.
            lastCoin = (int)Mathf.FloorToInt(HomeworldManager.GetCoinValue());
            Refresh();
            // Arrow visibility is recomputed on every Init, which also covers Init being
            // re-entered from the arrow handlers.
            rightBtn.SetActive(_roomInfo.idx < HomeworldManager.GetRoomCount(showInfo));
            leftBtn.SetActive(_roomInfo.idx > 1);
            SyncTween();
            RefreshFurniture();
            RefreshRole();

            InitRed();
        }

        void InitRed()
        {
            // The red dot is attached only when this child path exists, so the call is skipped
            // when it is absent.
            if (transform.Find("_GetCoinBtn/Red") != null)
            {
                int type = 10107;
                AddRedPoint(type, transform.Find("_GetCoinBtn/Red").gameObject);
            }
        }

        void AddRedPoint(int type, GameObject go)
        {
            NotifyInfo notifyinfo = new NotifyInfo();
            notifyinfo.attachObject = go;
            notifyinfo.type = type;
            // The widget key joins the notify type with the panel's module name, which keeps it
            // separate from the same type's key on other panels.
            UIManager.ShowWidget("NotifyRoundTip", type.ToString() + HotfixUIModuleName.HomeworldRoomPanel, notifyinfo);
        }
    /// <summary>
    /// Resets every tweener on both arrows and plays it forward, so the arrows restart their
    /// animation together after each Init.
    /// </summary>
    void SyncTween()
        {
            foreach(var t in  rightBtn.GetComponents<UITweener>())
            {
                t.ResetToStart();
                t.PlayForward();
            }
            foreach (var t in leftBtn.GetComponents<UITweener>())
            {
                t.ResetToStart();
                t.PlayForward();
            }
        }

        public void RefreshRole()
        {
            HeroInfo info = _roomInfo.hero;
            if(info!=null)
            {
                roleEmpty.gameObject.SetActive(false);
                // Shows the room's hero with the "idle" animation. With no hero, the placeholder
                // is shown and the model is cleared.
                modelView.InitNew(info, 70, "idle");
            }
            else
            {
                roleEmpty.gameObject.SetActive(true);
                modelView.Clear();
            }
        }

        /// <summary>
        /// Redraws all labels and button states from HomeworldManager and the level table. It does
        /// not touch furniture slots or the hero.
        /// </summary>
        public void Refresh()
        {
            // Edit buttons, both bottom groups and furniture clicking are available only when the
            // shown home's roleId matches the logged-in user.
            bool  isSelfRoom = showInfo.roleId == UserManager.roleId;
            _SetHeroBtn.SetActive(isSelfRoom);
            _SetItemBtn.SetActive(isSelfRoom);
            // Repositions the grid after the two buttons are shown or hidden, so the remaining
            // buttons close up without gaps.
            _rightBtnGrid.Reposition();
            _rightBottomGroup.SetActive(isSelfRoom);
            _leftBottomGroup.SetActive(isSelfRoom);

            foreach(var item in furnitureGroups)
            {
                item.canClick = isSelfRoom;
            }
            _RoomNameLabel.text = _roomInfo.Name;
            // Greys the coin button when the stored coin value is exactly zero; OnClickGetCoinBtn
            // ignores clicks in the same case.
            var btn = _GetCoinBtn.GetComponent<UIWidget>();
            if(btn!=null)
            btn.SetGray(HomeworldManager.GetCoinValue()==0);
            _scoreLabel.text = HomeworldManager.GetRoomScore(showInfo, (uint)_roomInfo.idx,false).ToString();
            _allScoreLabel.text = HomeworldManager.GetAllScore(showInfo).ToString();
            int now = Mathf.FloorToInt( HomeworldManager.GetCoinValue());
            int max = HomeworldManager.GetCoinMax();
            _homeworldCoinGetLabel.text = string.Format("{0}/{1}",now, max);
            // The rate shown is the ratio times 6, floored. For example, a ratio of 2.5 gives 15.
            _homeworldCoinLabel.text = string.Format("{0}/小时", (Mathf.FloorToInt(HomeworldManager.GetRatio() * 6)).ToString());

            _tipScoreLabel.text = HomeworldManager.GetRoomScore(showInfo, (uint)_roomInfo.idx, false).ToString();
            _tipScoreAllLabel.text = HomeworldManager.GetAllScore(showInfo).ToString();
            _tipCoinLimitLabel.text = HomeworldManager.GetCoinMax().ToString();
            // Next-level figures come from the level after the home's history level. They are
            // replaced by a max-level text when that level is the last entry in the level list.
            int historyLevel = HomeworldManager.GetHistoryLevel(showInfo);
            var Def = HomeworldDefined.GetInstance().GetLevelDefine(historyLevel);
            var lev = HomeworldDefined.GetInstance().GetLevelDefList();
            if (Def==lev[lev.Count-1] )
            {
                _tipScoreNextAllLabel.text = LangDefined.GetText("房屋已满级");
                _tipNextCoinLabel.text = LangDefined.GetText("房屋已满级");
                _tipCoinLimitNextLabel.text = LangDefined.GetText("房屋已满级");
            }
            else
            {
                // Looks up the next level by Def.level + 1, so level numbers in the table must be
                // consecutive.
                var nextDef = HomeworldDefined.GetInstance().GetLevelDefine(Def.level + 1);
                _tipScoreNextAllLabel.text = nextDef.flourish.ToString();
                _tipNextCoinLabel.text = string.Format("{0}/小时", (Mathf.FloorToInt(nextDef.awardNum * 6)).ToString());
                _tipCoinLimitNextLabel.text = nextDef.maxNum.ToString();
            }
            _tipCoinLabel.text = string.Format("{0}/小时", (Mathf.FloorToInt(HomeworldManager.GetRatio() * 6)).ToString());
        }

        /// <summary>
        /// Non-null while ShowCoinChange is running. RefreshTime uses it as a busy flag.
        /// </summary>
        Coroutine _playValueChange = null;

        /// <summary>
        /// Runs once per second through Tick.AddSecondsInvoke. While a count-up animation is
        /// active, the whole tick is skipped, so lastCoin keeps the old value until the animation
        /// ends.
        /// </summary>
        public void RefreshTime()
        {
            if (_playValueChange!=null)
            {
                return;
            }
            int now = Mathf.FloorToInt(HomeworldManager.GetCoinValue());
            // Starts a count-up only when the floored value has changed. For example, going from
            // 10 to 20 animates from 10 to 20.
            if (lastCoin != now)
            {
                _playValueChange = Qingame.Utils.Tick.StartCoroutineInvoke(ShowCoinChange(lastCoin, now));
            }
            int max = HomeworldManager.GetCoinMax();
            // Shows the old value here; the coroutine, whose first step is delayed one frame, then
            // counts up from it.
            _homeworldCoinGetLabel.text = string.Format("{0}/{1}", lastCoin, max);
            
                // Updated right after starting the animation, so the next tick after the coroutine
                // clears compares against the new value.
                lastCoin = now;
                _nowGetCoinLabel.text =now.ToString();
                _homeworldCoinLabel.text = string.Format("{0}/小时", (Mathf.FloorToInt(HomeworldManager.GetRatio() * 6)).ToString());
        }

        Coroutine _showCoroutine = null;
        /// <summary>
        /// Animates the coin label from oldValue to newValue over about half a second, then writes
        /// the exact final values and releases the busy flag.
        /// </summary>
        public IEnumerator ShowCoinChange(int oldValue, int newValue)
        {
            // Waits one frame, so the label written by RefreshTime in the same frame is shown
            // first.
            yield return null;
            float t = 0;
            int maxCoint = HomeworldManager.GetCoinMax();
            while (t < 1)
            {
                // t grows by twice the frame time, so the loop ends after roughly 0.5 seconds.
                t += Time.deltaTime * 2;

                // Linear blend. With old 10, new 20 and t at 0.3, the value is 13 and the label
                // shows 13.
                float now = oldValue * (1 - t) + newValue * t;
                _homeworldCoinGetLabel.text = string.Format("{0}/{1}", Mathf.FloorToInt( now), maxCoint);
                yield return null;
            }
                // Writes exact values after the loop, because the last step can push t past 1.
                _nowGetCoinLabel.text =newValue.ToString();
                _homeworldCoinGetLabel.text = string.Format("{0}/{1}", newValue, maxCoint);
                // Clears the flag so RefreshTime can start the next animation.
                _playValueChange = null;
        }

        /// <summary>
        /// Sets every slot right away, with no tweens, from the room's furniture list, then applies
        /// the decoration lock to the Ex slot.
        /// </summary>
        public void RefreshFurniture()
        {
            
            for (int i = 0; i < furnitureGroups.Length; ++i)
            {
                var group = furnitureGroups[i];
                // Find returns the first piece whose definition type equals the slot's type. When
                // there is none it returns null, and the slot is then emptied.
                var furniture = _roomInfo.Furniture.Find(p => p.Def.type == i+1);
                if (furniture == null)
                {
                    group.Set(null);
                }
                else
                {
                    group.Set(furniture);
                }
            }

            // The Ex slot stays locked while the room score, queried with its flag set to true, is
            // below house_unlockDecorate. The label then shows that threshold.
            if (HomeworldManager.GetRoomScore(showInfo, (uint)_roomInfo.idx,true) < HotProjectDefined.house_unlockDecorate)
            {
                furnitureGroups[FurnitureType.Ex - 1].SetLock(true);
                _lockLabel.text = string.Format( LangDefined.GetText("繁荣度{0}解锁"),HotProjectDefined.house_unlockDecorate);
            }
            else
            {
                furnitureGroups[FurnitureType.Ex - 1].SetLock(false);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
           
        }

        public override void OnDestory()
        {
        }


        /// <summary>
        /// Mirrors OnEnable step by step. Every handler added there is removed here so repeated
        /// enables do not stack duplicate handlers.
        /// </summary>
        public override void OnDisable()
        {


            UIEventListener.Get(_detailBtn).onClick -= OnClickShowAttrBtn;
            UIEventListener.Get(_GetCoinBtn).onClick -= OnClickGetCoinBtn;
            
            UIEventListener.Get(_SetHeroBtn).onClick -= OnClickSetRoomHeroBtn;
            UIEventListener.Get(roleClick).onClick -= OnClickSetRoomHeroBtn;
            UIEventListener.Get(_SetItemBtn).onClick -= OnClickSetRoomItemBtn;
            UIEventListener.Get(_RoomListBtn).onClick -= OnClickRoomListBtn;

            UIEventListener.Get(_ShopBtn).onClick -= OnClickShopBtn;
            UIEventListener.Get(leftBtn).onClick -= OnClickLeft;
            UIEventListener.Get(rightBtn).onClick -= OnClcikRight;


            UIEventListener.Get(_tipsBtn).onClick -= OnClickTipsBtn;
            UIEventListener.Get(_tipsClickMask).onClick -= OnClickTipsMask;

            HomeworldManager.OnGetCoin -= OnGetCoinCallback;
            HomeworldManager.OnSetFurniture -= OnSetFurnitureCallback;

            HomeworldManager.OnSetHeroBack -= OnSetHeroCallback;
            HomeworldManager.OnFurnitureBreak -= OnBreakItemCallback;
            HomeworldManager.OnSpecialRemoveExFurniture -= OnSpecialRemoveExFurniture;
            HomeworldSetItemPanel.CloseEvent -= ShowChangeFurniture;
            Tick.RemoveSecondsInvoke(RefreshTime);

            for (int i = 0; i < furnitureGroups.Length; ++i)
            {
                furnitureGroups[i].OnDisable();
            }
            // Stops both coroutines and clears their handles, so a stale non-null _playValueChange
            // cannot block RefreshTime after the panel is re-enabled.
            if (_showCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_showCoroutine);
                _showCoroutine = null;
            }

            if (_playValueChange != null)
            {
                Tick.StopCoroutineInvoke(_playValueChange);
                _playValueChange = null;
            }
        }

        /// <summary>
        /// The per-second RefreshTime tick is registered only while the panel is enabled.
        /// </summary>
        public override void OnEnable()
        {


            UIEventListener.Get(_detailBtn).onClick += OnClickShowAttrBtn;
            UIEventListener.Get(_GetCoinBtn).onClick += OnClickGetCoinBtn;
            
            UIEventListener.Get(_SetHeroBtn).onClick += OnClickSetRoomHeroBtn;
            UIEventListener.Get(roleClick).onClick += OnClickSetRoomHeroBtn;
            UIEventListener.Get(_SetItemBtn).onClick += OnClickSetRoomItemBtn;
            UIEventListener.Get(_RoomListBtn).onClick += OnClickRoomListBtn;

            UIEventListener.Get(_ShopBtn).onClick += OnClickShopBtn;
            UIEventListener.Get(leftBtn).onClick += OnClickLeft;
            UIEventListener.Get(rightBtn).onClick += OnClcikRight;


            UIEventListener.Get(_tipsBtn).onClick += OnClickTipsBtn;
            UIEventListener.Get(_tipsClickMask).onClick += OnClickTipsMask;
            // Changed furniture is replayed only when the set-item panel raises CloseEvent.
            HomeworldSetItemPanel.CloseEvent += ShowChangeFurniture;
            HomeworldManager.OnGetCoin += OnGetCoinCallback;
            HomeworldManager.OnSetFurniture += OnSetFurnitureCallback;

            HomeworldManager.OnSetHeroBack += OnSetHeroCallback;
            HomeworldManager.OnFurnitureBreak += OnBreakItemCallback;
            HomeworldManager.OnSpecialRemoveExFurniture += OnSpecialRemoveExFurniture;

            Tick.AddSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Queues the Ex slot for replay only when the event concerns the room currently shown.
        /// </summary>
        void OnSpecialRemoveExFurniture(int roomIdx)
        {
            if(_roomInfo.idx==roomIdx&& !ChangeFurniureList.Contains(FurnitureType.Ex))
            {
                ChangeFurniureList.Add(FurnitureType.Ex);
            }
        }

        void OnClcikRight(GameObject go)
        {
            if (_roomInfo.idx < HomeworldManager.GetRoomCount(showInfo))
            {
                // Steps to the next room by running Init again with the same home. That rebuilds
                // labels, arrows, furniture and hero.
                Init(new HomeworldRoomOpenParm() { roomInfo = HomeworldManager.GetRoom(_roomInfo.idx + 1, showInfo), homeInfo = showInfo });
            }
        }

        void OnClickLeft(GameObject go)
        {
            if (_roomInfo.idx > 1)
            {
                Init(new HomeworldRoomOpenParm() { roomInfo = HomeworldManager.GetRoom(_roomInfo.idx - 1, showInfo), homeInfo = showInfo });
            }
        }

        private void OnSetHeroCallback()
        {
            RefreshRole();
        }
        /// <summary>
        /// Queues a broken piece only when its slot currently shows that same info object, then
        /// refreshes the labels.
        /// </summary>
        void OnBreakItemCallback(List<HomeworldFurnitureInfo> homeworldFurnitureInfos)
        {
            foreach(var info in homeworldFurnitureInfos)
            {
                int type = info.Def.type;

                // The bounds test keeps type within 1..Length before indexing, so an unknown type
                // is skipped rather than throwing.
                if (furnitureGroups.Length >= type && type > 0 && furnitureGroups[type - 1]._info!=null && furnitureGroups[type - 1]._info == info)
                {

                    if (!ChangeFurniureList.Contains(type))
                    {
                        ChangeFurniureList.Add(type);
                    }
                }

            }


            
            Refresh();
        }

        /// <summary>
        /// Records the changed type once; the slot itself is redrawn later, by showChangeContine.
        /// </summary>
        private void OnSetFurnitureCallback(uint arg1, int arg2, int type)
        {
            if(!ChangeFurniureList.Contains(type))
            {
                ChangeFurniureList.Add(type);
            }
            Refresh();
        }

        /// <summary>
        /// Does nothing when no changes are queued. Otherwise it starts the replay and stores the
        /// handle so OnDisable can stop it.
        /// </summary>
        public void ShowChangeFurniture()
        {
            if(ChangeFurniureList.Count>0)
            {
                _showCoroutine =Qingame.Utils.Tick.StartCoroutineInvoke( showChangeContine());
            }
        }

        /// <summary>
        /// Replays the queued slots one by one with tweens, then re-evaluates the Ex lock and
        /// empties the queue.
        /// </summary>
        public IEnumerator showChangeContine()
        {
            // Waits one frame before touching the slots.
            yield return null;
            for(int i=0;i<ChangeFurniureList.Count;++i)
            {
                FurnitureGroup group = furnitureGroups[ChangeFurniureList[i]-1];
                var furniture = _roomInfo.Furniture.Find(p => p.Def.type == ChangeFurniureList[i]);
                if (furniture == null)
                {
                    group.Set(null);
                }
                else
                {
                    group.Set(furniture);
                }
                group.PlayTween();
                // Staggers the slot tweens by 0.2 seconds. Two queued types therefore take about
                // 0.4 seconds.
                yield return new WaitForSeconds(0.2f);
            }

            // Repeats RefreshFurniture's lock rule, because the furniture changes may have moved
            // the room score across the threshold.
            if (HomeworldManager.GetRoomScore(showInfo, (uint)_roomInfo.idx,true) < HotProjectDefined.house_unlockDecorate)
            {
                furnitureGroups[FurnitureType.Ex - 1].SetLock(true);
                _lockLabel.text = string.Format(LangDefined.GetText("繁荣度{0}解锁"), HotProjectDefined.house_unlockDecorate);
            }
            else
            {
                furnitureGroups[FurnitureType.Ex - 1].SetLock(false);
            }
            // Clearing only after the loop means types added mid-replay are still visited, since
            // the loop re-reads Count on each pass.
            ChangeFurniureList.Clear();
            _showCoroutine = null;
        }


        /// <summary>
        /// After a successful collect, it shows the item list, then refreshes the labels and runs
        /// one coin tick right away instead of waiting for the timer.
        /// </summary>
        private void OnGetCoinCallback()
        {
            PropertyManager.ShowItemList("", (byte)PropertyOpenType.Normal);
                Refresh();
            RefreshTime();
        }

        public void OnClickRoomListBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.HomeworldRoomListPanel, showInfo);
        }

        /// <summary>
        /// A zero balance returns early. Otherwise it opens the get view and then sends the collect
        /// request; OnGetCoinCallback handles the reply.
        /// </summary>
        public void OnClickGetCoinBtn(GameObject btn)
        {
            if (HomeworldManager.GetCoinValue() == 0)
            {
                return;
            }
            PropertyManager.OpenGet();
            HomeworldManager.ReqGetCoin();
        }

        public void OnClickSetRoomItemBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.HomeworldSetItemPanel, (uint)(_roomInfo.idx));
        }
        /// <summary>
        /// Shared by the hero button and the role area. It opens the selector only for the user's
        /// own room and passes the room index in an object array.
        /// </summary>
        public void OnClickSetRoomHeroBtn(GameObject btn)
        {
            if (_roomInfo.isSelf)
                UIManager.ShowModule(HotfixUIModuleName.HomeworldSelectHeroPanel, new object[] { _roomInfo.idx });
        }
        public void OnClickShopBtn(GameObject btn)
        {
            UIManager.ShowModule("ShopNewPanel", HotfixShopType.HomeworldFurniture);
        }
        public void OnClickShowAttrBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.HomeworldRoomItemInfosPanel, _roomInfo);
        }

        //tips
        public void OnClickTipsBtn(GameObject btn)
        {
            // The tips overlay opens from the tips button and is closed by its click mask; Init
            // also hides it.
            socreTips.gameObject.SetActive(true);
        }
        public void OnClickTipsMask(GameObject btn)
        {
            socreTips.gameObject.SetActive(false);
        }
    }
}
