/*
 * A game UI screen that shows one battle area, chosen by camp, type and area id, together with
 * that area's players, the boss unlock progress and daily scores. The selection is not kept on the
 * panel. Its properties read and write fields on App.ImmortalArrayManager, so every refresh works
 * from that shared state. Awake binds the child groups and widgets. Init and the click handlers
 * call RefreshAll, which redraws each section and requests area data that is not cached yet.
 * OnEnable subscribes to manager events and clicks, and OnDisable removes the same handlers.
 * Server replies come back through OnReqAreaInfo. ImmortalDayInfoGroup draws the left and right
 * camp totals for the area.
 */
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.App.Util;
using Dalnoro.Module;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Item;
using Dalnoro.Util;
using Dalnoro.Mount;
using hot;

namespace Dalnoro.Module
{
    class ImmortalArrayMainPanel : Hotfix.IGameHotFixPanelInterface
    {
        ImmortalDayInfoGroup dayInfoGroup;
        ImmortalStateInfoGroup stateGroup;
        ImmortalPileInfoGroup pileInfoGroup;
        ImmortalSupportInfoGroup supportGroup;

        /// <summary>
        /// These tint bossDesLabel in RefreshCanFightBoss. activeColor is used once the kill count
        /// has reached the unlock threshold, and inactiveColor before that.
        /// </summary>
        public static Color activeColor = new Color(2.4285715f, 1f, 2.4285715f);
        public static Color inactiveColor = new Color(1f, 2.4285715f, 2.4285715f);

        /// <summary>
        /// OnClickSwitchCamp toggles this between 1 and 2. Any value other than 1 switches to 1.
        /// </summary>
        public int camp
        {
            get
            {
                return App.ImmortalArrayManager.curShowCamp;
            }
            set
            {
                App.ImmortalArrayManager.curShowCamp = value;
            }
        }
        public int type
        {
            get
            {
                return App.ImmortalArrayManager.curShowType;
            }
            set
            {
                App.ImmortalArrayManager.curShowType = value;
            }
        }
        /// <summary>
        /// The getter reads curShowAreaId for type 1 and curShowAreaId2 for any other type, so each
        /// type remembers its own area. The setter writes the same value to both fields, then
        /// resets each one to 1 on its own if it exceeds that type's area count. Example: with
        /// AreasNum 5 and AreasNum2 3, setting 4 stores 4 and 1, so switching to type 2 later shows
        /// area 1.
        /// </summary>
        public uint areaId
        {
            get
            {
                if(type == 1)
                {
                    return App.ImmortalArrayManager.curShowAreaId;
                }
                else
                {
                    return App.ImmortalArrayManager.curShowAreaId2;
                }
            }
            set
            {
                App.ImmortalArrayManager.curShowAreaId = value;
                App.ImmortalArrayManager.curShowAreaId2 = value;

                if (App.ImmortalArrayManager.curShowAreaId > App.ImmortalArrayManager.data.AreasNum)
                {
                    App.ImmortalArrayManager.curShowAreaId = 1;
                }

                if (App.ImmortalArrayManager.curShowAreaId2 > App.ImmortalArrayManager.data.AreasNum2)
                {
                    App.ImmortalArrayManager.curShowAreaId2 = 1;
                }
            }
        }

        /// <summary>
        /// Every widget lookup has to finish here before Init, because RefreshAll touches all of
        /// these fields with no null checks. Bound3 and Bound4 are bound in swapped order relative
        /// to the group fields, so keep the paths paired with the right group types when editing.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            dayInfoGroup = HotfixUIUtil.AddHotfixItemComponent<ImmortalDayInfoGroup>(transform.Find("Bottom/Bound"));
            stateGroup = HotfixUIUtil.AddHotfixItemComponent<ImmortalStateInfoGroup>(transform.Find("Bottom/Bound2"));
            pileInfoGroup = HotfixUIUtil.AddHotfixItemComponent<ImmortalPileInfoGroup>(transform.Find("Bottom/Bound4"));
            supportGroup = HotfixUIUtil.AddHotfixItemComponent<ImmortalSupportInfoGroup>(transform.Find("Bottom/Bound3"));

            CenterAwake();
            DropMenuAwake();
            type1Btn = transform.Find("TopLeft/_type1Btn").gameObject;
            type2Btn = transform.Find("TopLeft/_type2Btn").gameObject;
            typeBtnLabel1 = transform.Find("TopLeft/_type1Btn/_type1Label").GetComponent<UILabel>();
            typeBtnLabel2 = transform.Find("TopLeft/_type2Btn/_type2Label").GetComponent<UILabel>();
            swtichCampBtn = transform.Find("Right/_swtichCampBtn").gameObject;
            swtichCampBtnLabel = transform.Find("Right/_swtichCampBtn/_label").GetComponent<UILabel>();
            swtichCampBtn2 = transform.Find("Left/_swtichCampBtn2").gameObject;
            swtichCampBtnLabel2 = transform.Find("Left/_swtichCampBtn2/_label").GetComponent<UILabel>();
            campLabel = transform.Find("Right/_campLabel").GetComponent<UILabel>();
            // Assigns the Top panel order 3 and the drop-down scroll view panel order 4, so the
            // two panels are layered relative to each other.
            UIUtil.UpdatePanelOrder(transform.Find("Top").GetComponent<UIPanel>(), 3);
            UIUtil.UpdatePanelOrder(transform.Find("Top/areaDropMenu/Container/Scroll View").GetComponent<UIPanel>(), 4);
            helpBtn = transform.Find("Title/HelpBtn").gameObject;

        }
        public Transform subContain;
        public List<ImmortalSubAreaGroup> subAreaList;
        /// <summary>
        /// Adds one ImmortalSubAreaGroup to each child of Center/Sub, in child order. The number of
        /// children therefore sets how many rows RefreshCenter splits the players across.
        /// RefreshCenter indexes this list by group position.
        /// </summary>
        private void CenterAwake()
        {
            subContain = transform.Find("Center/Sub").transform;
            int count = subContain.childCount;
            subAreaList = new List<ImmortalSubAreaGroup>();
            for(int i=0; i<count; i++)
            {
                ImmortalSubAreaGroup group = HotfixUIUtil.AddHotfixItemComponent<ImmortalSubAreaGroup>(subContain.GetChild(i));
                subAreaList.Add(group);
            }

            boss = transform.Find("Center/BarB/_monsterBtn").AddComponent<UIUnitResView>();
            bossbtn = transform.Find("Center/BarB/_monsterBtn").gameObject;
            bossDesLabel = transform.Find("Center/BarB/_limitLabel").GetComponent<UILabel>();
            barLabel = transform.Find("Center/BarB/_barLabel").GetComponent<UILabel>();
            bossBar = transform.Find("Center/BarB").GetComponent<UIProgressBar>();

            // The selector is set up with the "Sp" prefix here. RefreshCanFightBoss later selects
            // the entry that matches the current type.
            centerShow = transform.Find("Center/CenterShow").AddComponent<ItemSelector>();
            centerShow.Init("Sp");
        }
        UIUnitResView boss;
        public GameObject bossbtn;
        public UILabel bossDesLabel;
        public UILabel barLabel;
        public UIProgressBar bossBar;

        public GameObject dropBtn;
        public GameObject dropMenu;
        public UILabel dropSelectLabel;
        public GameObject dropMask;
        public UIWidget dropBg;
        public GameObject dropItemPerfab;
        public UIGrid dropGrid;
        public UIScrollView dropSv;
        /// <summary>
        /// The loop scroll view spawns menu items from dropItemPerfab. Setting hotfixName on the
        /// prefab's loop item makes each spawned item host an ImmortalArrayAreaMenuItem, which
        /// OnSelectArea relies on when it casts the item's panel. The cell size comes from the
        /// grid, so the grid's spacing drives the list layout.
        /// </summary>
        private void DropMenuAwake()
        {
            dropMenu = transform.Find("Top/areaDropMenu/Container").gameObject;
            dropBtn = transform.Find("Top/areaDropMenu").gameObject;
            dropSelectLabel = transform.Find("Top/areaDropMenu/selectLabel").GetComponent<UILabel>();
            dropGrid = transform.Find("Top/areaDropMenu/Container/Scroll View/Grid").GetComponent<UIGrid>();
            dropSv = transform.Find("Top/areaDropMenu/Container/Scroll View").GetComponent<UIScrollView>();
            dropBg = transform.Find("Top/areaDropMenu/Container/dropBg").GetComponent<UIWidget>();

            dropItemPerfab = transform.GetComponent<PrefabMount>().GetGameObject("DropMenuItem");
            dropItemPerfab.transform.GetOrAddHComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ImmortalArrayAreaMenuItem).Name;

            sv = dropSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            sv.ConfigScrollView(dropItemPerfab, ArrangeDirection.Vertical, dropGrid.cellWidth, dropGrid.cellHeight);
            sv.OnItemSelectEvent += OnSelectArea;
        }

        public HotfixCurrencyLoopScrollView sv;
        public GameObject type1Btn;
        public GameObject type2Btn;
        public UILabel typeBtnLabel1;
        public UILabel typeBtnLabel2;
        public GameObject swtichCampBtn;
        public UILabel swtichCampBtnLabel;
        public GameObject swtichCampBtn2;
        public UILabel swtichCampBtnLabel2;
        public UILabel campLabel;
        public ItemSelector centerShow;
        public GameObject helpBtn;


        /// <summary>
        /// The arguments are not used. The first show always animates and passes isFirst true down
        /// to the sub-area rows.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshAll(true, true);
        }
        /// <summary>
        /// Runs the whole redraw for the current selection. It closes the menu first, and only the
        /// button for the type not currently shown is left visible. When manager data is null, only
        /// the menu label and type buttons change. RefreshCenter runs before the cache check, so on
        /// a miss the rows are drawn empty. Both camps are then requested, and the matching reply
        /// redraws the center through OnReqAreaInfo.
        /// </summary>
        private void RefreshAll(bool playTween = false, bool isFirst = false)
        {
            SetMenu(false);
            type1Btn.gameObject.SetActive(type != 1);
            type2Btn.gameObject.SetActive(type != 2);
            if (App.ImmortalArrayManager.data != null)
            {
                RefreshCanFightBoss();
                RefreshTypeBtnText();
                //刷新top阵营
                var areas = App.ImmortalArrayManager.data.GetAreas(type);
                dayInfoGroup.Refresh(areaId, type);

                RefreshCenter(playTween, isFirst);

                if (!areas.TryGetValue(areaId, out var areaData))
                {
                    App.ImmortalArrayManager.ReqAreaInfo(1, type, areaId);
                    App.ImmortalArrayManager.ReqAreaInfo(2, type, areaId);
                }
                stateGroup.Refresh(type);
                pileInfoGroup.Refresh();
                supportGroup.Refresh();
            }
        }

        /// <summary>
        /// Hides the bar and button, then fills the threshold text and progress from the camp's
        /// member totals for the current type. Example: allCount 20 with GetBossLimit returning 8
        /// and dieCount 6 gives "6/8", a bar value of 0.75 and inactiveColor. If allCount is 0, the
        /// text becomes "0/0", the label is hidden and the bar is set to 0.
        /// </summary>
        private void RefreshCanFightBoss()
        {
            bossBar.gameObject.SetActive(false);
            bossbtn.gameObject.SetActive(false);
            int camp = this.camp;
            int type = this.type;
            var data = App.ImmortalArrayManager.GetCampAllMemberData(camp, type);
            if (data.allCount > 0)
            {
                bossDesLabel.gameObject.SetActive(true);
                int need = Util.ImmortalArrayUtil.GetBossLimit(data.allCount, Hotfix.HotProjectDefined.immortalArray_arrayCenterOpenFunc);
                bossDesLabel.text = string.Format(LangDefined.GetText("攻破{0}个敌人开放"), need);
                barLabel.text = $"{data.dieCount}/{need}";
                // A threshold of 0 counts as already met, so the bar is set full. Dividing by zero
                // would otherwise give Infinity or NaN.
                if (need > 0)
                {
                    bossBar.value = (float)data.dieCount / need;
                }
                else
                {
                    bossBar.value = 1;
                }
                if (data.dieCount >= need)
                {
                    bossDesLabel.color = activeColor;
                }
                else
                {
                    bossDesLabel.color = inactiveColor;
                }
            }
            else
            {
                barLabel.text = $"0/0";
                bossDesLabel.gameObject.SetActive(false);
                bossBar.value = 0;
            }
            // The selector follows the type, whichever branch ran above.
            centerShow.SelectItem(type);
        }

        /// <summary>
        /// joinState 1 or 2 switches the matching type button between "return" text and "view"
        /// text. When joinState is 0, the camp label and switch text come from the camp names of
        /// curShowCamp and its opposite. Camp 1 shows the right button and any other camp shows the
        /// left one. Otherwise the player's own camp shows the left button and the other camp shows
        /// the right one. Both switch labels always get the same text, so it does not matter which
        /// button is visible.
        /// </summary>
        private void RefreshTypeBtnText()
        {
            if(App.ImmortalArrayManager.data.joinState == 1)
            {
                typeBtnLabel1.text = LangDefined.GetText("返回普通阵法");
            }
            else
            {
                typeBtnLabel1.text = LangDefined.GetText("查看普通阵法");
            }

            if(App.ImmortalArrayManager.data.joinState == 2)
            {
                typeBtnLabel2.text = LangDefined.GetText("返回上级阵法");
            }
            else
            {
                typeBtnLabel2.text = LangDefined.GetText("查看上级阵法");
            }

            if(App.ImmortalArrayManager.data.joinState == 0)
            {
                campLabel.text = App.ImmortalArrayManager.GetCampName(App.ImmortalArrayManager.curShowCamp);
                swtichCampBtnLabel.text = string.Format(LangDefined.GetText("查看{0}"), App.ImmortalArrayManager.GetCampName(App.ImmortalArrayManager.GetOhterCamp(App.ImmortalArrayManager.curShowCamp)));
                swtichCampBtnLabel2.text = string.Format(LangDefined.GetText("查看{0}"), App.ImmortalArrayManager.GetCampName(App.ImmortalArrayManager.GetOhterCamp(App.ImmortalArrayManager.curShowCamp)));
                if(App.ImmortalArrayManager.curShowCamp == 1)
                {
                    swtichCampBtn.gameObject.SetActive(true);
                    swtichCampBtn2.gameObject.SetActive(false);
                }
                else
                {
                    swtichCampBtn.gameObject.SetActive(false);
                    swtichCampBtn2.gameObject.SetActive(true);
                }
            }
            else
            {
                if(App.ImmortalArrayManager.data.camp == App.ImmortalArrayManager.curShowCamp)
                {
                    campLabel.text = LangDefined.GetText("我方阵营");
                    swtichCampBtnLabel.text = LangDefined.GetText("返回敌方阵营");
                    swtichCampBtnLabel2.text = LangDefined.GetText("返回敌方阵营");
                    swtichCampBtn.gameObject.SetActive(false);
                    swtichCampBtn2.gameObject.SetActive(true);
                }
                else
                {
                    campLabel.text = LangDefined.GetText("敌方阵营");
                    swtichCampBtnLabel.text = LangDefined.GetText("查看我方阵营");
                    swtichCampBtnLabel2.text = LangDefined.GetText("查看我方阵营");
                    swtichCampBtn.gameObject.SetActive(true);
                    swtichCampBtn2.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The selected-area label is updated on every call, including closing, which is how
        /// RefreshAll keeps it in step with areaId. The item list is rebuilt only when opening with
        /// data present. Its uids run from 0 to count-1 and are turned back into 1-based ids in
        /// OnSelectArea.
        /// </summary>
        public void SetMenu(bool isOpen)
        {
            dropSelectLabel.text = string.Format(LangDefined.GetText("战区{0}"), areaId);
            dropMenu.gameObject.SetActive(isOpen);

            if(App.ImmortalArrayManager.data != null && isOpen)
            {
                ImmortalArrayData data = App.ImmortalArrayManager.data;
                var sourceLI = new List<HotfixCurrencyLoopBaseInfo>();
                int count = 0;
                if(type == 1)
                {
                    count = data.AreasNum;
                }
                else
                {
                    count = data.AreasNum2;
                }

                for (int i = 0; i < count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.uid = (uint)i;
                    sourceLI.Add(info);
                }
                sv.Init(sourceLI);
                // The background is sized to whichever is smaller, the total row height or the
                // viewport, plus 10. Example: cellHeight 40 with 5 areas and a 150-high panel
                // gives 200 > 150, so the height is 160. With 3 areas it is 120 + 10 = 130.
                if (dropGrid.cellHeight * sourceLI.Count > dropSv.panel.height)
                {
                    dropBg.height = (int)dropSv.panel.height + 10;
                }
                else
                {
                    dropBg.height = (int)dropGrid.cellHeight * sourceLI.Count + 10;
                }
            }
        }

        /// <summary>
        /// Splits the current camp's players, strongest first, across the rows in subAreaList. Any
        /// rows left over are refreshed with null so they do not keep players from an earlier area
        /// or camp. When the area is not cached, or data is null, every row is cleared.
        /// </summary>
        public void RefreshCenter(bool playTween = false, bool isFirst = false)
        {
            int count = 0;
            if (App.ImmortalArrayManager.data != null)
            {
                if (App.ImmortalArrayManager.data.GetAreas(type).TryGetValue(areaId, out var areaData))
                {
                    var area = areaData.GetSubData(camp);
                    //如果距离上一次拉该数据超过10秒 就重新拉一次数据
                    if ((TimeManager.GetServerLocalDateTime() - area.PlayerCacheTime).TotalSeconds > 10)
                    {
                        App.ImmortalArrayManager.ReqAreaInfo(camp, type, areaId);
                    }

                    int totalCount = 0;
                    int row = subAreaList.Count;
                    // subMax is the largest row size, ceil(players / rows). If players exist, the
                    // % row in the loop needs at least one row, because an integer modulo by zero
                    // throws.
                    int subMax = Mathf.CeilToInt((float)area.players.Count / row);
                    int subCount = 0;
                    List<ImmortalArrayPlayerData> tempPlayers = null;
                    List<List<ImmortalArrayPlayerData>> data = new List<List<ImmortalArrayPlayerData>>();

                    //分组
                    area.players.Sort(SortWithPower);
                    // The first (N-1)%row+1 rows take subMax players and later rows take one
                    // fewer. Example: 10 players over 4 rows gives subMax 3 and a threshold of 2,
                    // so the sizes are 3,3,2,2. 8 over 4 gives 2 each. 3 over 4 gives one player
                    // per row, and the fourth row is cleared by the tail loop.
                    for(int i=0; i<area.players.Count; i++)
                    {
                        //如果是最后一行的数量
                        if ((subCount >= subMax - 1 && totalCount > (area.players.Count-1) % row + 1)
                            || subCount >= subMax || tempPlayers == null)
                        {
                            subCount = 0;
                            totalCount++;
                            tempPlayers = new List<ImmortalArrayPlayerData>();
                            data.Add(tempPlayers);
                        }
                        tempPlayers.Add(area.players[i]);
                        subCount++;
                    }

                    for (int i=0; i< data.Count; i++)
                    {
                        var param = new ImmortalArraySubAreaOpenParm();
                        // subAreaIndex is 1-based, while Refresh itself receives the 0-based row
                        // index i.
                        param.subAreaIndex = i+1;
                        param.type = type;
                        param.camp = camp;
                        param.areaId = areaId;
                        param.datas = data[i];
                        subAreaList[i].Refresh(data[i], i, param, playTween, isFirst);
                    }
                    count = data.Count;
                }
            }

            for(int i=count; i<subAreaList.Count; i++)
            { 
                var param = new ImmortalArraySubAreaOpenParm();
                param.subAreaIndex = i + 1;
                param.type = type;
                param.camp = camp;
                param.areaId = areaId;
                param.datas = null;
                subAreaList[i].Refresh(null, i, param, playTween, isFirst);
            }
        }

        /// <summary>
        /// Orders by fightPower from highest to lowest, so the first rows hold the strongest
        /// players.
        /// </summary>
        private int SortWithPower(ImmortalArrayPlayerData x, ImmortalArrayPlayerData y)
        {
            if(x.fightPower > y.fightPower)
            {
                return -1;
            }
            else if (x.fightPower < y.fightPower)
            {
                return 1;
            }
            else
            {
                return 0;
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
        /// Each subscription here has a matching removal in OnDisable. Both switch buttons share
        /// OnClickSwitchCamp, because that handler toggles the camp and does not care which button
        /// was pressed.
        /// </summary>
        public override void OnEnable()
        {
            App.ImmortalArrayManager.OnReqAreaInfo += OnReqAreaInfo;
            App.ImmortalArrayManager.OnReqEnterFight += OnReqEnterFight;
            App.ImmortalArrayManager.OnDayTimeReset += OnTimeReset;

            UIEventListener.Get(dropMenu).onClick += OnClickCloseMenu;
            UIEventListener.Get(dropBtn).onClick += OnClickAreaBtn;
            UIEventListener.Get(type1Btn).onClick += OnClickTypeBtn1;
            UIEventListener.Get(type2Btn).onClick += OnClickTypeBtn2;
            UIEventListener.Get(swtichCampBtn).onClick += OnClickSwitchCamp;
            UIEventListener.Get(swtichCampBtn2).onClick += OnClickSwitchCamp;
            UIEventListener.Get(bossbtn).onClick += OnClickBoss;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
        }

        public override void OnDisable()
        {
            App.ImmortalArrayManager.OnReqAreaInfo -= OnReqAreaInfo;
            App.ImmortalArrayManager.OnReqEnterFight -= OnReqEnterFight;
            App.ImmortalArrayManager.OnDayTimeReset -= OnTimeReset;

            UIEventListener.Get(dropMenu).onClick -= OnClickCloseMenu;
            UIEventListener.Get(dropBtn).onClick -= OnClickAreaBtn;
            UIEventListener.Get(type1Btn).onClick -= OnClickTypeBtn1;
            UIEventListener.Get(type2Btn).onClick -= OnClickTypeBtn2;
            UIEventListener.Get(swtichCampBtn).onClick -= OnClickSwitchCamp;
            UIEventListener.Get(swtichCampBtn2).onClick -= OnClickSwitchCamp;
            UIEventListener.Get(bossbtn).onClick -= OnClickBoss;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
        }

        /// <summary>
        /// A daily reset only changes the day totals, so the rest of the panel is left as it is.
        /// </summary>
        private void OnTimeReset()
        {
            dayInfoGroup.Refresh(areaId, type);
        }
        /// <summary>
        /// The threshold is recomputed from current data instead of read from the label. The boss
        /// panel gets the type first and the camp second. Below the threshold, the tip shows the
        /// same text as bossDesLabel.
        /// </summary>
        private void OnClickBoss(GameObject go)
        {
            var data = App.ImmortalArrayManager.GetCampAllMemberData(camp, type);
            int need = Util.ImmortalArrayUtil.GetBossLimit(data.allCount, Hotfix.HotProjectDefined.immortalArray_arrayCenterOpenFunc);
            if (data.dieCount >= need)
            {
                App.UI.UIManager.ShowModule(typeof(ImmortalArraySubFightBossPanel).Name, new int[] { type, camp });
            }
            else
            {
                App.UI.UIManager.ShowFloatTips(string.Format(LangDefined.GetText("攻破{0}个敌人开放"), need));
            }
        }

        private void OnClickHelp(GameObject go)
        {
            App.UI.UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("immortalArray"));
        }

        private void OnClickCloseMenu(GameObject go)
        {
            SetMenu(false);
        }
        /// <summary>
        /// The item's uid is the 0-based index built in SetMenu, so adding 1 gives the area id. The
        /// areaId setter then clamps it for both types. RefreshAll runs without isFirst, unlike the
        /// first Init.
        /// </summary>
        private void OnSelectArea(GameObject go, bool isInit)
        {
            Debug.Log(go.name);
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as ImmortalArrayAreaMenuItem;
            areaId = item._info.uid + 1;
            RefreshAll(true);
            SetMenu(false);
        }
        private void OnClickAreaBtn(GameObject go)
        {
            SetMenu(true);
        }

        /// <summary>
        /// Changing the type also changes which stored area id areaId returns, so the refresh shows
        /// the area last chosen for this type.
        /// </summary>
        private void OnClickTypeBtn1(GameObject go)
        {
            type = 1;

            RefreshAll(true);
        }

        private void OnClickTypeBtn2(GameObject go)
        {
            type = 2;
            RefreshAll(true);
        }

        /// <summary>
        /// The new camp is written to the manager, and RefreshAll redraws every section for it.
        /// </summary>
        private void OnClickSwitchCamp(GameObject go)
        {
            if(camp == 1)
            {
                camp = 2;
            }
            else
            {
                camp = 1;
            }

            RefreshAll(true);
        }
        /// <summary>
        /// A reply for another camp, type or area leaves the center rows alone, because the center
        /// shows one camp's players. The day totals, boss progress and pile info are refreshed on
        /// every reply, including the second camp request made by RefreshAll.
        /// </summary>
        private void OnReqAreaInfo(int camp, int type, uint areaId)
        {
            if (camp == this.camp && type == this.type && areaId == this.areaId)
            {
                //只刷新中间布局 让ui数量也对
                RefreshCenter();
            }
            dayInfoGroup.Refresh(this.areaId, this.type);
            RefreshCanFightBoss();
            pileInfoGroup.Refresh();
        }
        /// <summary>
        /// roleId is not read. Only a skipped fight refreshes the state group and day totals here.
        /// </summary>
        private void OnReqEnterFight(uint roleId, bool isSkipFight)
        {
            if (isSkipFight)
            {
                //刷新主界面 跳波数 提升个人战力
                stateGroup.Refresh(type);
                dayInfoGroup.Refresh(this.areaId, this.type);
            }
        }
    }

    /// <summary>
    /// Shows the left and right camps' score totals and kill counts for one area and type. _area
    /// and _type record the arguments of the last Refresh call, and its own OnReqAreaInfo handler
    /// uses them to ignore replies for other areas.
    /// </summary>
    public class ImmortalDayInfoGroup : Hotfix.IGameHotFixItemInterface
    {
        public uint _area;
        public int _type;

        UILabel _campLabel1;
        UILabel _countLabel;
        UILabel _areaScoreLabel;
        UILabel _selfScoreLabel;

        UILabel _campLabel12;
        UILabel _countLabel2;
        UILabel _areaScoreLabel2;
        UILabel _selfScoreLabel2;

        UILabel _desLabel;
        private void GenAwake()
        {
            _campLabel1 = transform.Find("Left/_campLabel1").GetComponent<UILabel>();
            _countLabel = transform.Find("Left/_countLabel").GetComponent<UILabel>();
            _areaScoreLabel = transform.Find("Left/_areaScoreLabel").GetComponent<UILabel>();
            _selfScoreLabel = transform.Find("Left/_selfScoreLabel").GetComponent<UILabel>();


            _campLabel12 = transform.Find("Right/_campLabel1").GetComponent<UILabel>();
            _countLabel2 = transform.Find("Right/_countLabel").GetComponent<UILabel>();
            _areaScoreLabel2 = transform.Find("Right/_areaScoreLabel").GetComponent<UILabel>();
            _selfScoreLabel2 = transform.Find("Right/_selfScoreLabel").GetComponent<UILabel>();

            _desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
        }

        public override void Awake()
        {
            GenAwake();
        }

        /// <summary>
        /// The left side is the camp from GetCamp(true) and the right side the camp from
        /// GetCamp(false). With null manager data, only the title text changes. For an area that is
        /// not cached, the score and count labels are emptied and the self-score labels keep their
        /// previous state.
        /// </summary>
        public void Refresh(uint area, int type)
        {
            _desLabel.text = string.Format(LangDefined.GetText("今日战况-战区{0}"), area);
            _area = area;
            _type = type;
            var myData = App.ImmortalArrayManager.data;
            if (myData != null)
            {
                var areas = App.ImmortalArrayManager.data.GetAreas(type);
                int leftCamp = App.ImmortalArrayManager.GetCamp(true);
                int rightCamp = App.ImmortalArrayManager.GetCamp(false);
                
                // This is true when the player has joined the type being viewed: joinState 1 with
                // type 1, or joinState 2 with type 2.
                bool isPlus = (myData.joinState == 1 && type == 1) || (myData.joinState == 2 && type == 2);

                _campLabel1.text = App.ImmortalArrayManager.GetCampName(true);
                _campLabel12.text = App.ImmortalArrayManager.GetCampName(false);
                    
                if(areas.TryGetValue(area, out var areaData))
                {
                    var curArea = areaData.GetSubData(leftCamp);
                    var lastArea = areaData.GetSubData(rightCamp);

                    RefreshLeftArea(curArea, lastArea);
                    // The arguments are swapped compared with the left side. The right side adds
                    // up the right camp's scores and counts dead players in the left camp.
                    RefreshRightArea(lastArea, curArea);

                    _selfScoreLabel.gameObject.SetActive(false);
                    // The player's own daily score appears only on the left side, and only if they
                    // belong to the left camp, joined this type and are assigned to this area.
                    if(myData.camp == leftCamp &&  isPlus && curArea != null
                        && curArea.players != null && myData.areaId == area)
                    {
                        _selfScoreLabel.gameObject.SetActive(true);
                        _selfScoreLabel.text = myData.dayScore.ToString();
                    }
                }
                else
                {
                    _areaScoreLabel.text = "";
                    _countLabel.text = "";
                    _areaScoreLabel2.text = "";
                    _countLabel2.text = "";
                }
            }
        }

        //right显示cur
        private void RefreshRightArea(ImmortalArrayAreaSubData curArea, ImmortalArrayAreaSubData targetArea)
        {
            long totalScore = 0;
            long killCount = 0;
            if (curArea != null)
            {
                foreach (var p in curArea.players)
                {
                    totalScore += p.GetScore;
                }
                if(targetArea != null)
                {
                    foreach(var p in targetArea.players)
                    {
                        if (p.IsDie)
                        {
                            killCount++;
                        }
                    }
                    _countLabel2.text = string.Format("{0}/{1}", killCount, targetArea.players.Count);
                }
            }
            _areaScoreLabel2.text = totalScore.ToString();
        }

        /// <summary>
        /// Mirrors RefreshRightArea for the left labels. It also hides the right-side self-score
        /// label, so only Refresh can show a self score, and only on the left.
        /// </summary>
        private void RefreshLeftArea(ImmortalArrayAreaSubData curArea, ImmortalArrayAreaSubData targetArea)
        {
            long totalScore = 0;
            long killCount = 0;
            if (curArea != null)
            {
                foreach (var p in curArea.players)
                {
                    totalScore += p.GetScore;
                }
                if (targetArea != null)
                {
                    foreach (var p in targetArea.players)
                    {
                        if (p.IsDie)
                        {
                            killCount++;
                        }
                    }
                    _countLabel.text = string.Format("{0}/{1}", killCount, targetArea.players.Count);
                }
            }
            _areaScoreLabel.text = totalScore.ToString();
            _selfScoreLabel2.gameObject.SetActive(false);
        }
        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            App.ImmortalArrayManager.OnReqAreaInfo += OnReqAreaInfo;
        }

        public override void OnDisable()
        {
            App.ImmortalArrayManager.OnReqAreaInfo -= OnReqAreaInfo;
        }

        /// <summary>
        /// Only replies for the recorded type and area are handled. Only the side that belongs to
        /// the reply's camp is redrawn: a left-camp reply updates the left labels and any other
        /// camp updates the right. The dictionary is chosen directly, areas for type 1 and areas2
        /// otherwise.
        /// </summary>
        private void OnReqAreaInfo(int camp, int type, uint area)
        {
            if (type == _type && area == _area)
            {
                var myData = App.ImmortalArrayManager.data;
                Dictionary<uint, ImmortalArrayAreaData> areas;
                if (type == 1)
                {
                    areas = myData.areas;
                }
                else
                {
                    areas = myData.areas2;
                }
                int leftCamp = App.ImmortalArrayManager.GetCamp(true);
                int rightCamp = App.ImmortalArrayManager.GetCamp(false);

                //还是发起这个请求的数据
                if (camp == App.ImmortalArrayManager.GetCamp(true))
                {
                    if (areas.TryGetValue(area, out var areaData))
                    {
                        var curArea = areaData.GetSubData(leftCamp);
                        var lastArea = areaData.GetSubData(rightCamp);
                        RefreshLeftArea(curArea, lastArea);
                    }
                }
                else
                {
                    if (areas.TryGetValue(area, out var areaData))
                    {
                        var curArea = areaData.GetSubData(leftCamp);
                        var lastArea = areaData.GetSubData(rightCamp);
                        RefreshRightArea(lastArea, curArea);
                    }
                }
            }
        }
    }
}
