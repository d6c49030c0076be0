/*
 * Drives the mine panel, which shows the player's hourly output, the stored resources with a fill
 * bar, the captured slave slots and, while the player is a slave, the owner's name and remaining
 * time. Awake caches widgets and builds the slave items. Init refreshes and, on the first Init
 * after an enable, asks the mine manager for fresh data. Clicks and manager events subscribed in
 * OnEnable lead to RefreshUI or RefreshStorage, and RefreshUI also reschedules itself through a
 * timeout. RefreshStorage keeps the last shown stored count in _lastCount, so a rise plays a
 * fly-in animation and count-up instead of an instant redraw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.User;
using Dalnoro.App;
using Dalnoro.App.Utils;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Sound;
using Dalnoro.App.Property;
using Dalnoro.App.TaixuMirage;
using Dalnoro.Hotfix;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using hot;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hotfix panel whose lifecycle is driven through the IGameHotFixPanelInterface overrides:
    /// Awake once, Init per show, and OnEnable/OnDisable around each visible period.
    /// </summary>
    class TaixuMirageMinePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// One entry for each "outPut1"/"outPut2" child found under Grid. Each shows a per-hour
        /// rate from SelfOutput.
        /// </summary>
        private List<ShowResouceGroup> mineOwnerGetShowList = new List<ShowResouceGroup>();
        /// <summary>
        /// One entry for each child of GetGrid. Each shows a stored amount against its maximum from
        /// StorageList.
        /// </summary>
        private List<ShowResouceGroup> getShowList = new List<ShowResouceGroup>();

        /// <summary>
        /// Cached user info for the current owner. It is null when the player is not a slave, or
        /// until the user request answers.
        /// </summary>
        private UserInfo slaveOwnerInfo;
        /// <summary>
        /// Built from the children of Slave in child order. Entry i shows the manager's slave at
        /// position i + 1.
        /// </summary>
        List<TaixuMirageMineSlaveItem> slaveList = new List<TaixuMirageMineSlaveItem>();

        GameObject helpBtn;
        Transform selfRoot;
        GameObject normalState;
        GameObject slaveState;//被抓状态
        GameObject modelRoot;//模型
        UIUnitResView _unitRes;
        UIPanel slaveTag;//抓奴隶的小图标
        GameObject saveBtn;
        GameObject recordBtn;
        GameObject rankBtn;
        GameObject formationBtn;
        GameObject escapeBtn;

        UIGrid infoGrid;

        UILabel slaveOwnerNameLabel;//被奴隶主名字
        UILabel slaveTimeLabel;//剩下时间
        UILabel actionTimesLabel;//剩余掠夺次数
        UIProgressBar progressBar;//进度条
        UIWidget getBtn;

        Transform getGrid;

        Transform slaveRoot;

        /// <summary>
        /// Visible only while GetRandomItemAnim plays its sound sequence.
        /// </summary>
        GameObject _getAnim;

        bool _opened;
        ItemSelector itemSelector;
        /// <summary>
        /// Items returned by PropertyManager.GetAllList after init data arrives, later handed to
        /// ItemGetPanel.
        /// </summary>
        List<ItemGetInfo> _randomGetTemp = new List<ItemGetInfo>();
        TaixuMirageResourceGetAnimGroup getItemAnimGroup;

        /// <summary>
        /// These are absolute offsets from the start of GetRandomItemAnim, and the coroutine waits
        /// for the differences. For example, the second wait is 0.73 - 0.22 = 0.51 s, and the whole
        /// sequence lasts AllTime = 2.65 s.
        /// </summary>
        float _soundTime1 = 0.22f;
        float _soundTime2 = 0.73f;
        float _soundTime3 = 1.12f;
        float _soundTime4 = 1.44f;
        float _soundTime5 = 2f;
        float AllTime = 2.65f;
        Coroutine _randomItemAnim;
        Coroutine _getItemAnim;

        /// <summary>
        /// Last stored count drawn by RefreshStorage. The starting -1 means nothing has been drawn
        /// yet, so the first refresh draws directly and never animates.
        /// </summary>
        double _lastCount = -1;

        public override void Awake()
        {
            maskClickClose = false;
            helpBtn = transform.Find("HelpButton").gameObject;
            selfRoot = transform.Find("Self");
            normalState = selfRoot.Find("State/Normal").gameObject;
            slaveState = selfRoot.Find("State/Slave").gameObject;
            modelRoot = selfRoot.Find("Model").gameObject;
            // Added at runtime on the Model object. RefreshUI either loads the player's skin model
            // into it or clears it.
            _unitRes = modelRoot.AddComponent<UIUnitResView>();

            slaveTag = selfRoot.Find("Model/SlaveTag").GetOrAddHComponent<UIPanel>();

            slaveOwnerNameLabel = selfRoot.Find("SlaveOwnerNameLabel").GetComponent<UILabel>();
            slaveTimeLabel = selfRoot.Find("TimeLabel").GetComponent<UILabel>();
            actionTimesLabel = selfRoot.Find("ActionTimesLabel").GetComponent<UILabel>();

            infoGrid = selfRoot.Find("Grid").GetComponent<UIGrid>();
            // Probes only outPut1 and outPut2. Missing children are skipped, so the list may hold
            // zero to two entries.
            for (int i = 1; i <= 2; i++)
            {
                Transform item = infoGrid.transform.Find("outPut" + i);
                if (item != null)
                {
                    mineOwnerGetShowList.Add(new ShowResouceGroup(item));
                }
            }

            formationBtn = selfRoot.Find("FormationBtn").gameObject;
            escapeBtn = selfRoot.Find("EscapeBtn").gameObject;
            saveBtn = selfRoot.Find("SaveBtn").gameObject;
            recordBtn = selfRoot.Find("RecordBtn").gameObject;
            rankBtn = selfRoot.Find("RankBtn").gameObject;

            getGrid = selfRoot.Find("GetGrid");
            // Every GetGrid child becomes a display slot, whether or not StorageList later has
            // data for it.
            for (int i = 0; i < getGrid.transform.childCount; i++)
            {
                getShowList.Add(new ShowResouceGroup(getGrid.transform.GetChild(i)));
            }
            getBtn = selfRoot.Find("GetBtn").GetComponent<UIWidget>();

            slaveRoot = transform.Find("Slave");
            // Each Slave child gets a HotfixItem whose hotfixName selects the
            // TaixuMirageMineSlaveItem logic. InitAwake builds it, and its panel is kept in
            // slaveList.
            for (int i = 0; i < slaveRoot.childCount; i++)
            {
                GameObject slaveItem = slaveRoot.GetChild(i).gameObject;
                HotfixItem hitem = slaveItem.AddComponent<HotfixItem>();
                hitem.hotfixName = typeof(TaixuMirageMineSlaveItem).Name;
                slaveList.Add( hitem.InitAwake().panel as TaixuMirageMineSlaveItem);
            }
            _getAnim = transform.Find("GetAnim").gameObject;
            getItemAnimGroup = transform.Find("ResourceFlyGroup").GetOrAddHotfixItemComponent<TaixuMirageResourceGetAnimGroup>();
            // InitItem runs here before RefreshOutPutTexture first sets SelectIndex.
            itemSelector = transform.Find("Self/GetBtn/ItemSector").AddComponent<ItemSelector>();
            itemSelector.InitItem();
            progressBar = transform.Find("Self/GetValueBar").GetComponent<UIProgressBar>();
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Hides any reveal animation left over from the last time the panel was shown.
            _getAnim.gameObject.SetActive(false);
            RefreshInfo(true);
            // _opened is cleared in OnDisable, so the property fetch and ReqInitData run once per
            // enable. The reply comes back through OnInitDataBack.
            if (!_opened)
            {
                PropertyManager.OpenGet();
                TaiXuMirageMineManager.ReqInitData(true);
                _opened = true;
            }
            // Clears any half-finished resource fly animation from a previous showing.
            getItemAnimGroup.Reset();
        }

        /// <summary>
        /// Refreshes the owner info and then the UI. checkNew is passed through to each slave
        /// item's Init.
        /// </summary>
        public void RefreshInfo(bool checkNew = false)
        {
            slaveOwnerInfo = null;
            if (TaiXuMirageMineManager.IsSlave())
            {
                // On a cache miss the user info is requested. The reply lands in
                // UserManager_OnUserInfoResult, which fills in the owner's name later.
                slaveOwnerInfo = UserManager.GetUserCacheInfo(TaiXuMirageMineManager.SlaveOwner.userId);
                if (slaveOwnerInfo == null)
                {
                    HotUserManager.ReqUserInfo(TaiXuMirageMineManager.SlaveOwner.userId, false);
                }
                else
                {
                    TaiXuMirageMineManager.SlaveOwner.AddUserInfo(slaveOwnerInfo);
                }
            }
            RefreshUI(checkNew);
        }

        private void RefreshUI(bool checkNew = false)
        {
            // The output speed is recalculated before CalculateStorage, whose return value becomes
            // the delay of the next TimeOutRefreshStorage. Removing first keeps only one pending
            // timeout, because RefreshUI runs on many events.
            TaiXuMirageMineManager.CalculateSelfOutputSpeed();
            long s = TaiXuMirageMineManager.CalculateStorage();
            Tick.RemoveTimeoutInvoke(TimeOutRefreshStorage);
            Tick.AddTimeoutInvoke(TimeOutRefreshStorage, s);

            bool isSlave = TaiXuMirageMineManager.IsSlave();
            // The slave tag is hidden on every refresh, whichever state is shown.
            slaveTag.gameObject.SetActive(false);
            normalState.SetActive(!isSlave);
            slaveState.SetActive(isSlave);
            slaveOwnerNameLabel.gameObject.SetActive(isSlave);
            slaveTimeLabel.gameObject.SetActive(isSlave);
            escapeBtn.SetActive(isSlave);
            if (isSlave)
            {
                UIUtil.UpdatePanelOrder(slaveTag, 3);
                slaveOwnerNameLabel.text = TaiXuMirageMineManager.SlaveOwner.nickname;
                // Called once right away so the time label is filled before the first per-second
                // tick. The remove-then-add keeps repeated refreshes from stacking handlers.
                SecondsUpdate();
                Tick.RemoveSecondsInvoke(SecondsUpdate);
                Tick.AddSecondsInvoke(SecondsUpdate);
            }
            // Greys the get button when CanGet is false. OnClickGetBtn checks CanGet again before
            // sending any request.
            getBtn.SetGray(!TaiXuMirageMineManager.CanGet());
            // Shows the remaining action times over the needed total from the out parameter, for
            // example "3/5".
            actionTimesLabel.text = string.Format("{0}/{1}", TaiXuMirageMineManager.GetLeftActionTimes(out int needTimes), needTimes);

            uint mineModelId = HotfixUserManager.modelId;
            // The model is shown only when a model id is set and a skin definition exists for it.
            // Otherwise it is cleared.
            if (mineModelId > 0)
            {
                SkinDefinition sd = SkinDefined.GetInstance().GetDefinition(mineModelId);
                if (sd != null)
                {
                    _unitRes.sortingOrderOffset = 2;
                    _unitRes.Init(sd.modelId, 70);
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
            List<TaixuMineOutputInfo> selfOutPut = TaiXuMirageMineManager.SelfOutput;
            // A null SelfOutput counts as empty, which hides every rate entry.
            int selfOutputCount = selfOutPut == null ? 0 : selfOutPut.Count;
            for (int i = 0; i < mineOwnerGetShowList.Count; i++)
            {
                ShowResouceGroup iType = mineOwnerGetShowList[i];
                if (i < selfOutputCount)
                {
                    iType.transform.gameObject.SetActive(true);
                    iType.SetIcon(selfOutPut[i].id);
                    iType.Show(string.Format(LangDefined.GetText("{0}/小时"), selfOutPut[i].CountPerHour), string.Empty);
                }
                else
                {
                    iType.transform.gameObject.SetActive(false);
                }
            }
            RefreshStorage();
            // A slot with no slave still gets Init with whatever GetSlaveByPos returns.
            // PlayAnimContinue later skips items whose Info is null.
            for (int i = 0; i < slaveList.Count; i++)
            {
                TaiXuMirageMineSlaveInfo info = TaiXuMirageMineManager.GetSlaveByPos(i + 1);
                slaveList[i].Init(info, i, checkNew);
            }
        }


        /// <summary>
        /// Fired by the timeout set in RefreshUI. It runs a full refresh, which also schedules the
        /// next timeout.
        /// </summary>
        void TimeOutRefreshStorage()
        {
            RefreshUI();
        }

        public override void OnClose(GameObject button = null) { }

        public override void OnDestory() { }

        public override void OnDisable()
        {
            // Reset so the next Init requests fresh init data.
            _opened = false;
            // Every handler added in OnEnable is removed here. This keeps a hidden panel from
            // reacting and stops handlers doubling on the next enable.
            Tick.RemoveSecondsInvoke(SecondsUpdate);
            UIEventListener.Get(saveBtn).onClick -= OnClickSaveBtn;
            UIEventListener.Get(formationBtn).onClick -= OnClickFormationBtn;
            UIEventListener.Get(recordBtn).onClick -= OnClickRecordBtn;
            UIEventListener.Get(getBtn).onClick -= OnClickGetBtn;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;
            UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(escapeBtn).onClick -= OnClickEscapeBtn;
            UserManager.OnUserInfoResult -= UserManager_OnUserInfoResult;
            TaiXuMirageMineManager.OnInitDataBack -= OnInitDataBack;
            TaiXuMirageMineManager.OnFightSuccess -= OnFightSuccess;
            TaiXuMirageMineManager.OnLocalStateChange -= OnLocalStateChange;
            TaiXuMirageMineManager.OnGetOutputSuccess -= OnGetOutputSuccess;
            TaiXuMirageMineManager.OnRefreshStorage -= OnRefreshStorage;
            TaiXuMirageMineManager.OnStateChangePush -= OnStateChangePush;
            UIManager.OnModuleHide -= OnResultHide;

            // Stops running coroutines and the pending storage timeout so none of them touch
            // widgets after the panel is disabled.
            if (_randomItemAnim != null)
            {
                Tick.StopCoroutineInvoke(_randomItemAnim);
                _randomItemAnim = null;
            }
            Tick.RemoveTimeoutInvoke(TimeOutRefreshStorage);

            if (_getItemAnim != null)
            {
                Tick.StopCoroutineInvoke(_getItemAnim);
                _getItemAnim = null;
            }
        }

        /// <summary>
        /// Pairs with OnDisable. Each += has a matching -= there, so one enable/disable cycle
        /// leaves no handlers behind.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(saveBtn).onClick += OnClickSaveBtn;
            UIEventListener.Get(formationBtn).onClick += OnClickFormationBtn;
            UIEventListener.Get(recordBtn).onClick += OnClickRecordBtn;
            UIEventListener.Get(getBtn).onClick += OnClickGetBtn;
            UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;
            UIEventListener.Get(escapeBtn).onClick += OnClickEscapeBtn;
            UserManager.OnUserInfoResult += UserManager_OnUserInfoResult;
            TaiXuMirageMineManager.OnStateChangePush += OnStateChangePush;
            TaiXuMirageMineManager.OnInitDataBack += OnInitDataBack;
            TaiXuMirageMineManager.OnFightSuccess += OnFightSuccess;
            TaiXuMirageMineManager.OnLocalStateChange += OnLocalStateChange;
            TaiXuMirageMineManager.OnGetOutputSuccess += OnGetOutputSuccess;
            TaiXuMirageMineManager.OnRefreshStorage += OnRefreshStorage;
            UIManager.OnModuleHide += OnResultHide;
        }

        private void OnResultHide(string moduleName, bool arg2)
        {
            // A full refresh with new-marking runs only when the adventure result module closes.
            // Other modules are ignored.
            if (moduleName == "AdventureResultPanel")
            {
                RefreshUI(true);
            }
        }

        public override void Start() { }


        void OnStateChangePush()
        {
            RefreshUI();
        }

        /// <summary>
        /// Redraws only the storage area, unlike the other events, which run RefreshUI.
        /// </summary>
        void OnRefreshStorage()
        {
            RefreshStorage();
        }

        void OnGetOutputSuccess()
        {
            RefreshUI();
        }

        void OnLocalStateChange(TaixuMineLocalStateType type)
        {
            RefreshUI();
        }

        /// <summary>
        /// Refreshes first. It then plays the reveal only when PropertyManager has at least one
        /// pending item, and the list is shown at the end of the sequence.
        /// </summary>
        void OnInitDataBack()
        {
            RefreshInfo();
            _randomGetTemp = PropertyManager.GetAllList();
            if (_randomGetTemp != null && _randomGetTemp.Count > 0)
            {
                _getAnim.SetActive(true);
                _randomItemAnim = Tick.StartCoroutineInvoke(GetRandomItemAnim());
            }
        }

        /// <summary>
        /// Timeline: tie1 at 0.22 s, tie2 at 0.73 s, tie1 at 1.12 s, tie2 at 1.44 s, huanhu at 2.0
        /// s, then at 2.65 s the overlay hides and ItemGetPanel opens. Each sound stops the
        /// previous panel audio first so clips don't overlap.
        /// </summary>
        public IEnumerator GetRandomItemAnim()
        {
            _getAnim.SetActive(true);
            yield return new WaitForSeconds(_soundTime1);
            SoundManager.StopPanelAudio();
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("tie1"), false, 0.3f);

            yield return new WaitForSeconds(_soundTime2 - _soundTime1);
            SoundManager.StopPanelAudio();
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("tie2"), false, 0.3f);

            yield return new WaitForSeconds(_soundTime3 - _soundTime2);
            SoundManager.StopPanelAudio();
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("tie1"), false, 0.3f);

            yield return new WaitForSeconds(_soundTime4 - _soundTime3);
            SoundManager.StopPanelAudio();
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("tie2"), false, 0.3f);

            yield return new WaitForSeconds(_soundTime5 - _soundTime4);
            SoundManager.StopPanelAudio();
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("huanhu"), false, 0.3f);

            yield return new WaitForSeconds(AllTime - _soundTime5);
            _getAnim.SetActive(false);
            UIManager.ShowModule("ItemGetPanel", new object[] { "", _randomGetTemp, (byte)1 });
        }

        /// <summary>
        /// Registered only while the player is a slave. It ticks the remaining-time label once per
        /// second.
        /// </summary>
        void SecondsUpdate()
        {
            RefreshSlaveTime();
        }

        void OnClickSaveBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageMineSaveFightListPanel);
        }

        void OnClickFormationBtn(GameObject go)
        {
            // Opens the fight settings in save mode for the TaixuMineSave fight type and the
            // mine's scene definition.
            FightParam param = new FightParam
            {
                fightWayType = (int)FightTypeEnum.TaixuMineSave,
                isSaveMode = true,
                sceneDef = TaiXuMirageMineManager.SceneDef
            };
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        void OnClickRecordBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageMineRecordPanel);
        }

        void OnClickGetBtn(GameObject go)
        {
            // Sends the request only when collecting is allowed. A successful collect comes back
            // through OnGetOutputSuccess, which runs RefreshUI.
            if (TaiXuMirageMineManager.CanGet())
            {
                TaiXuMirageMineManager.ReqGetOutput(false);
            }
        }

        void OnClickRankBtn(GameObject go)
        {
            // Builds a one-type rank query for MineOut using the first rank system name. The rank
            // type and the data are passed together as the module argument.
            RSRanksData rankData = new RSRanksData();
            rankData.index = 0;
            rankData.name = HotProjectDefined.rankSystem_Items[0];
            rankData.type = (byte)RankSystemManager.NormalRankShowType.Simple;
            rankData.rankTypes = new uint[] { (uint)HotProjectDefined.RankSystem_Type.MineOut };
            UIManager.ShowModule("RankSystemRankSubPanel", new object[] { (uint)rankData.rankTypes[0], rankData });
        }

        void OnClickEscapeBtn(GameObject go)
        {
            // The escape button is hidden when the player is not a slave, but a click is still
            // guarded with a one-second tip.
            if (!TaiXuMirageMineManager.IsSlave())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("没有矿主"), 1f);
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageMineEscapePanel);
        }

        void OnClickHelpBtn(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("TaixuMine"));
        }

        void OnFightSuccess(TaiXuMirageMineFightType type, bool win)
        {
            // Fights of the Slave type are ignored here. Every other fight result redraws the
            // panel.
            if (type != TaiXuMirageMineFightType.Slave)
            {
                RefreshUI();
            }
        }

        private void UserManager_OnUserInfoResult(UserInfo obj)
        {
            // Only an answer for the current owner's id is used, and it updates just the stored
            // info and the name label.
            if (obj != null && TaiXuMirageMineManager.IsSlave() && obj.userId == TaiXuMirageMineManager.SlaveOwner.userId)
            {
                slaveOwnerInfo = obj;
                TaiXuMirageMineManager.SlaveOwner.AddUserInfo(slaveOwnerInfo);
                slaveOwnerNameLabel.text = TaiXuMirageMineManager.SlaveOwner.nickname;
            }
        }

        void RefreshStorage()
        {
            // A null StorageList counts as empty and hides every storage entry.
            List<TaixuMineOutputInfo> outPut = TaiXuMirageMineManager.StorageList;
            int outPutCount = outPut == null ? 0 : outPut.Count;
            for (int i = 0; i < getShowList.Count; i++)
            {
                ShowResouceGroup iType = getShowList[i];
                if (i < outPutCount)
                {
                    iType.transform.gameObject.SetActive(true);
                    iType.SetIcon(outPut[i].id);
                    // A rise over a known previous count restarts the fly animation and records
                    // the count-up range. For example, with _lastCount 100 and a new count of 150,
                    // countTemp1 becomes 100, countTemp2 becomes 150, and _lastCount becomes 150.
                    if (_lastCount >= 0 && _lastCount < outPut[i].count)
                    {
                        if (_getItemAnim != null)
                        {
                            Tick.StopCoroutineInvoke(_getItemAnim);
                            getItemAnimGroup.Reset();
                            _getItemAnim = null;
                        }
                        _getItemAnim = Tick.StartCoroutineInvoke(PlayAnimContinue());
                        countTemp1 = (int)_lastCount;
                        _lastCount = outPut[i].count;
                        countTemp2 = (int)_lastCount;
                    }
                    else if(_lastCount != outPut[i].count|| _getItemAnim == null)
                    {
                        if (_getItemAnim != null)
                        {
                            Tick.StopCoroutineInvoke(_getItemAnim);
                            getItemAnimGroup.Reset();
                            _getItemAnim = null;
                        }
                        iType.Show(string.Format(LangDefined.GetText("{0}/{1}"), outPut[i].StorageStr, TextUtil.ShowGetNum((long)outPut[i].storagMax)), string.Empty);
                        _lastCount = outPut[i].count;
                        RefreshOutPutTexture(((float)(outPut[i].count)) / outPut[i].storagMax);
                    }
                }
                else
                {
                    iType.transform.gameObject.SetActive(false);
                }
            }
            infoGrid.Reposition();
        }
        /// <summary>
        /// Start and end of the count-up in PlayAnimContinue. They are set just after the coroutine
        /// starts and read only after its waits.
        /// </summary>
        public int countTemp1 = 0;
        public int countTemp2 = 0;
        private IEnumerator PlayAnimContinue()
        {
            // Waits one frame before starting the fly animations.
            yield return null;
            // Slot 0 flies from the player's model to the get button. Slots i + 1 fly from each
            // slave item that holds a slave.
            getItemAnimGroup.PlayAnim(0, _unitRes.gameObject, getBtn.gameObject);
            for (int i = 0; i < slaveList.Count; i++)
            {
                if (slaveList[i].Info != null)
                {
                    getItemAnimGroup.PlayAnim(i + 1, slaveList[i].gameObject, getBtn.gameObject);
                }
            }
            // Counting starts only after the group's appear and move phases have finished.
            yield return new WaitForSeconds(TaixuMirageResourceGetAnimGroup.apearTime + TaixuMirageResourceGetAnimGroup.moveTime);
            float t = 0;
            float alltime = 0.5f;
            // v = 2 per second, so t goes from 0 to 1 in 0.5 s. For example, from 100 to 150 the
            // label shows 125 at t = 0.5.
            float v = 1.0f / alltime;
            List<TaixuMineOutputInfo> totalOutput = TaiXuMirageMineManager.StorageList;
            while (t < 1)
            {
                t = t + Time.deltaTime * v;
                t = Mathf.Min(1.0f, t);
                if (getShowList.Count > 0 && totalOutput.Count>0)
                {
                    getShowList[0].Show(string.Format(LangDefined.GetText("{0}/{1}"), (int)(countTemp1 + (countTemp2 - countTemp1) * t), TextUtil.ShowGetNum((long)totalOutput[0].storagMax)), string.Empty);
                }
                yield return null;
            }
            // Draws the exact end value and bar once the loop ends. Only the first storage entry
            // animates.
            getShowList[0].Show(string.Format(LangDefined.GetText("{0}/{1}"), countTemp2, TextUtil.ShowGetNum((long)totalOutput[0].storagMax)), string.Empty);
            RefreshOutPutTexture((float)countTemp2 / (float)totalOutput[0].storagMax);
        }


        private void RefreshSlaveTime()
        {
            // The remaining time comes from the manager and is formatted by its ShowTime.
            long time = TaiXuMirageMineManager.GetBeSlaveLeftTime();
            slaveTimeLabel.text = TaiXuMirageMineManager.ShowTime(time);
        }


        /// <summary>
        /// t is the fill fraction. Below 0.3 selects index 0, below 0.6 selects index 1, and
        /// anything higher selects index 2, so 0.45 gives 1. The bar takes t as it is.
        /// </summary>
        private void RefreshOutPutTexture(float t)
        {
            if (t < 0.3f)
            {
                itemSelector.SelectIndex = 0;
            }
            else if (t < 0.6f)
            {
                itemSelector.SelectIndex = 1;
            }
            else
            {
                itemSelector.SelectIndex = 2;
            }
            progressBar.value = t;
        }
    }
}
