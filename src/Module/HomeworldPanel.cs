/*
 * Drives the homeworld screen: it shows a player's house level, room count and flourish progress,
 * and hosts farm, show, friend-list and player-info sub-groups. Awake caches child objects by
 * fixed paths and attaches the sub-groups in FarmAwake. Init then chooses whose homeworld to show:
 * the player's own when obj is null, or a passed HomeworldInfo. It requests data and redraws.
 * OnEnable and OnDisable add and remove the same button and manager handlers in pairs, so manager
 * events redraw the panel only while it is enabled. Every refresh and click handler reads curInfo,
 * which Init sets.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
namespace Dalnoro.Module
{
    internal class HomeworldPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        private Dalnoro.Mount.PrefabMount _perfabMount;

        private global::UIProgressBar _progressBar;

        private GameObject _Building0Btn;
        private GameObject _helpBtn;
        private global::UILabel _nameLabel;
        private global::UILabel _roomCountLabel;
        private global::UITexture _buildingTexture;
        private GameObject _herofetterBtn;
        private global::UILabel _levelLabel;
        private GameObject _levelDetailBtn;
        private GameObject houseLockFlag;
        private GameObject fetterLockFlag;
        private GameObject _shopBtn;//商店

        /// <summary>
        /// Looks up the building button and its labels by hierarchy path. Each path must exist in
        /// the prefab, because a null Find result would throw on the following .gameObject or
        /// GetComponent access.
        /// </summary>
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();


            this._Building0Btn = base.transform.Find("_Building0Btn").gameObject;
            this._nameLabel = this.transform.Find("_Building0Btn/_nameLabel").GetComponent<global::UILabel>();
            this._roomCountLabel = this.transform.Find("_Building0Btn/roomCount/_roomCountLabel").GetComponent<global::UILabel>();
            this._levelLabel = this.transform.Find("_Building0Btn/_levelLabel").GetComponent<global::UILabel>();
            this._levelDetailBtn = this.transform.Find("_Building0Btn/_levelDetailBtn").gameObject;

            // This button is bound to OnSpecialClose in OnEnable.
            _specialCloseButton= base.transform.Find("Title/SpecialCloseButton").gameObject;
        }

        public override void Awake()
        {
            maskClickClose = false;
            maskAlpha = 0.01f;
            GenAwake();
            this._progressBar = this.transform.Find("_Building0Btn/ProcessBar").GetComponent<global::UIProgressBar>();
            this._helpBtn = base.transform.Find("Title/_HelpButton").gameObject;
            this._buildingTexture = this.transform.Find("_Building0Btn/_Texture").GetComponent<global::UITexture>();
            this._herofetterBtn = base.transform.Find("_heroFetterBtn").gameObject;
            // Both lock flags are children named "Lock" under their buttons, and RefreshInfo
            // toggles them.
            this.houseLockFlag = this._Building0Btn.transform.Find("Lock").gameObject;
            this.fetterLockFlag = this._herofetterBtn.transform.Find("Lock").gameObject;
            this._shopBtn = base.transform.Find("_ShopBtn").gameObject;

            // This must run in Awake, because Init calls friendGroup.SetOpen and RefreshFramInfo,
            // and both rely on the group references set here.
            FarmAwake();
        }

        /// <summary>
        /// 农场部分
        /// </summary>
        void FarmAwake()
        {
            // GetOrAddHotfixItemComponent attaches the hotfix item component to each child, or
            // reuses one already there, and stores it for later ShowInfo calls.
            farmGroup = Dalnoro.App.Util.HotfixUIUtil.GetOrAddHotfixItemComponent<HomeworldFarmGroup>(transform.Find("GardenGroup"));
            farmShowGroup = Dalnoro.App.Util.HotfixUIUtil.GetOrAddHotfixItemComponent<HomeworldFarmShowGroup>(transform.Find("ShowGroup"));

            friendGroup= Dalnoro.App.Util.HotfixUIUtil.GetOrAddHotfixItemComponent<HomeworldFriendGroup>(transform.Find("FriendList"));

            homeworldPlayerInfoGroup = Dalnoro.App.Util.HotfixUIUtil.GetOrAddHotfixItemComponent<HomeworldPlayerInfoGroup>(transform.Find("PlayerInfoGroup"));
            // The player-info group's back action goes to ClickBack, which reopens this panel with
            // the player's own homeworld.
            homeworldPlayerInfoGroup.clickBackCallback = ClickBack;
        }


        /// <summary>
        /// Registers notify tips on the optional "Red" markers under the building button and the
        /// fetter button. Each marker gets its own notify type: 10107 for the building and 10109
        /// for the fetter button.
        /// </summary>
        private void InitRed()
        {
            if (base.transform.Find("_Building0Btn/Red") != null)
            {
                int type = 10107;
             
                AddRedPoint(type, base.transform.Find("_Building0Btn/Red").gameObject);
            }

            // This uses UnityEngine.Object's implicit bool conversion, so it acts as a null check
            // on the Find result.
            if (this._herofetterBtn.transform.Find("Red"))
            {
                AddRedPoint(10109, this._herofetterBtn.transform.Find("Red").gameObject);
            }
        }


        private void AddRedPoint(int type,GameObject go)
        {
            Dalnoro.App.Notify.NotifyInfo noticeInfo = new Dalnoro.App.Notify.NotifyInfo();
            noticeInfo.attachObject = go;
            noticeInfo.type = type;
            // The widget identifier combines the notify type with the panel's module name, and the
            // marker object travels in noticeInfo.attachObject.
            Dalnoro.App.UI.UIManager.ShowWidget("NotifyRoundTip", type + Dalnoro.Enums.HotfixUIModuleName.HomeworldPanel, noticeInfo, "c");
        }


        /// <summary>
        /// A null obj means the player's own homeworld. In that case curInfo comes from
        /// GetSelfInfo, the manager and farm init requests are sent, and the panel redraws at once;
        /// the farm reply arrives later through OnGetSelfInfoback. A non-null obj of any type other
        /// than HomeworldInfo leaves curInfo unchanged and skips the refresh.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj == null)
            {//角色信息界面过来的
                this.curInfo = Dalnoro.Hotfix.HomeworldManager.GetSelfInfo();
                Dalnoro.Hotfix.HomeworldManager.Init();
                Dalnoro.Hotfix.HomeworldFarmManager.ReqInitInfo();
                this.RefreshInfo();
            }
            else
            {
                if (obj is Dalnoro.Hotfix.HomeworldInfo)
                {//竞技场传来的要看他人家园
                    this.curInfo = obj as Dalnoro.Hotfix.HomeworldInfo;
                    // Farm data for the viewed role is read from the manager's current state and
                    // shown right away. When that role is the local player, a fresh request is
                    // also sent, and its reply redraws the farm through OnGetSelfInfoback.
                    var farmInfo=Dalnoro.Hotfix.HomeworldFarmManager.GetInfo(curInfo.roleId);
                    if (curInfo.roleId == Dalnoro.App.User.UserManager.roleId)
                    {
                        Dalnoro.Hotfix.HomeworldFarmManager.ReqInitInfo();
                    }
                    RefreshFramInfo(farmInfo);
                    this.RefreshInfo();
                }
            }
            // The fetter button's visibility is set again on every Init from
            // HeroFetterManager.isOpen.
            if (!Dalnoro.App.HeroFetterManager.isOpen)
            {//动物灵屋
                _herofetterBtn.gameObject.SetActive(false);
            }
            else
            {
                _herofetterBtn.gameObject.SetActive(true);
            }
            InitRed();

            // The friend list group is told to close on every Init.
            friendGroup.SetOpen(false,false);
        }

        public Dalnoro.Hotfix.HomeworldInfo curInfo;
        private HomeworldFarmGroup farmGroup;
        private HomeworldFarmShowGroup farmShowGroup;
        private HomeworldFriendGroup friendGroup;
        private HomeworldPlayerInfoGroup homeworldPlayerInfoGroup;
        /// <summary>
        /// Redraws the house part from curInfo. The name shows the definition of the historic
        /// level. The room count is the current room count over the roomNum of the last level
        /// definition, so 3 rooms with a top level of 8 rooms shows "3/8". The progress bar comes
        /// from GetScoreProcess. Each lock flag is shown while its function is not open; IsOpen
        /// gets false here, whereas the click handlers pass true.
        /// </summary>
        public void RefreshInfo()
        {
            Dalnoro.Hotfix.HomeworldManager.GetAllScore(curInfo);
            Dalnoro.Defined.HomeworldLevelDefintion curLevelDef = Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefine(Dalnoro.Hotfix.HomeworldManager.GetHistoryLevel(curInfo));
            this._nameLabel.text = string.Format("{0} {1}", curLevelDef.name, curLevelDef.level);
            Dalnoro.Defined.HomeworldLevelDefintion maxLevel = Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefList()[Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefList().Count - 1];
            this._roomCountLabel.text = string.Format(Dalnoro.Defined.LangDefined.GetText("{0}/{1}"), Dalnoro.Hotfix.HomeworldManager.GetRoomCount(curInfo), maxLevel.roomNum);
            this._progressBar.value = GetScoreProcess(curInfo);

            this.RefreshTexture(curLevelDef.houseImg);

            this.houseLockFlag.gameObject.SetActive(!Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.HomeworkRoom, false));
            this.fetterLockFlag.gameObject.SetActive(!Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.HeroFetter, false));
        }

        /// <summary>
        /// Any pending preview load with this callback is cancelled first, so only the latest
        /// building id's texture lands. An id of 0 clears the texture instead of loading one.
        /// </summary>
        public void RefreshTexture(uint buildingId)
        {
            Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(LoadBuildingTexutre, null);
            if (buildingId != 0u)
            {
                Dalnoro.App.Loader.AssetManager.PreviewLoad(Dalnoro.Enums.HotfixAssetChildPath.Homeworld, buildingId, LoadBuildingTexutre, null, Dalnoro.App.Misc.LangManager.systemLang);
            }
            else
            {
                this._buildingTexture.mainTexture = null;
            }
        }

        private void LoadBuildingTexutre(Texture2D obj)
        {
            this._buildingTexture.mainTexture = obj;
        }

        /// <summary>
        /// Returns the fraction of the way from the current level's flourish threshold to the next
        /// level's. For example, with thresholds of 100 and 300 and a score of 200, it returns
        /// (200-100)/200 = 0.5. At the top level it returns 1, and the cast makes the division
        /// floating point.
        /// </summary>
        public static float GetScoreProcess(Dalnoro.Hotfix.HomeworldInfo info)
        {
            var score = Dalnoro.Hotfix.HomeworldManager.GetAllScore(info);
            List<Dalnoro.Defined.HomeworldLevelDefintion> LevelDefList = Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefList();
            int historyLevel = Dalnoro.Hotfix.HomeworldManager.GetHistoryLevel(info);
            Dalnoro.Defined.HomeworldLevelDefintion curLevelDef = Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefine(historyLevel);

            // The comparison is by reference against the last list entry, so it relies on
            // GetLevelDefine returning the same instance that the list holds.
            if (curLevelDef == LevelDefList[LevelDefList.Count - 1])
            {//已经满级
                return 1;
            }
            Dalnoro.Defined.HomeworldLevelDefintion nextLevelDef = Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefine(curLevelDef.level + 1);
            return (score - curLevelDef.flourish) / (float)(nextLevelDef.flourish - curLevelDef.flourish);
        }

        public override void OnClose(GameObject button = null) {}

        public override void Start() {}
        public override void OnDestory() {
            
        }

        /// <summary>
        /// Removes exactly the handlers that OnEnable adds, so repeated enable and disable cycles
        /// do not stack duplicate delegates. It also cancels any pending building texture load.
        /// </summary>
        public override void OnDisable()
        {
            global::UIEventListener.Get(this._Building0Btn).onClick -= this.OnClickBuilding0;
            global::UIEventListener.Get(this._levelDetailBtn).onClick -= this.OnClickLevelDetialBtn;
            global::UIEventListener.Get(this._helpBtn).onClick -= this.OnClickHelp;
            global::UIEventListener.Get(this._herofetterBtn).onClick -= this.OnClickHeroFetter;
            global::UIEventListener.Get(_shopBtn).onClick -= OnClickShop;

            Dalnoro.Hotfix.HomeworldManager.OnInit -= OnManagerInitComplete;
            Dalnoro.Hotfix.HomeworldManager.OnSetFurniture -= OnSetFurnitureCallback;
            Dalnoro.Hotfix.HomeworldManager.OnFurnitureBreak -= OnFurnitureBreakCallback;

            Dalnoro.Hotfix.HomeworldFarmManager.OnReqOtherInfoSuccess -= OnReqOtherSuccess;

            Dalnoro.Hotfix.HomeworldFarmManager.OnFarmInitSelfInfoBack -= OnGetSelfInfoback;

            Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(LoadBuildingTexutre, null);

            global::UIEventListener.Get(_specialCloseButton).onClick -= OnSpecialClose;
        }

        /// <summary>
        /// Opens the shop panel filtered to homeworld furniture.
        /// </summary>
        private void OnClickShop(GameObject go)
        {
            Dalnoro.App.UI.UIManager.ShowModule("ShopNewPanel", Enums.HotfixShopType.HomeworldFurniture);
        }

        /// <summary>
        /// Pairs with OnDisable. Every handler added here must be removed there.
        /// </summary>
        public override void OnEnable()
        {
            global::UIEventListener.Get(this._Building0Btn).onClick += this.OnClickBuilding0;
            global::UIEventListener.Get(this._levelDetailBtn).onClick += this.OnClickLevelDetialBtn;
            global::UIEventListener.Get(this._helpBtn).onClick += this.OnClickHelp;
            global::UIEventListener.Get(this._herofetterBtn).onClick += this.OnClickHeroFetter;
            global::UIEventListener.Get(_shopBtn).onClick += OnClickShop;

            Dalnoro.Hotfix.HomeworldManager.OnInit += OnManagerInitComplete;
            Dalnoro.Hotfix.HomeworldManager.OnSetFurniture += OnSetFurnitureCallback;

            Dalnoro.Hotfix.HomeworldManager.OnFurnitureBreak += OnFurnitureBreakCallback;

            Dalnoro.Hotfix.HomeworldFarmManager.OnReqOtherInfoSuccess+= OnReqOtherSuccess;

            Dalnoro.Hotfix.HomeworldFarmManager.OnFarmInitSelfInfoBack += OnGetSelfInfoback;

            global::UIEventListener.Get(_specialCloseButton).onClick += OnSpecialClose;
        }

        private GameObject _specialCloseButton;
        /// <summary>
        /// If HasCanBuy reports unbought mystery-shop goods for the player-info group's last shown
        /// info, a confirm alert appears and the panel hides only from the confirm callback.
        /// Otherwise the panel hides immediately.
        /// </summary>
        private void OnSpecialClose(GameObject go)
        {
            if (HomeworldPlayerInfoGroup.HasCanBuy(HomeworldPlayerInfoGroup.lastCurInfo))
            {
                Dalnoro.App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", Dalnoro.Defined.LangDefined.GetText("神秘商店有未购买的商品，返回后商店将消失，是否确定？"),
                    delegate (object q)
                    {
                        Dalnoro.App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.HomeworldPanel, true);
                    }, null, null, null, null, null, null);
            }
            else
            {
                Dalnoro.App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.HomeworldPanel, true);
            }
        }

        /// <summary>
        /// Reopens this panel through CutTheScreenPanel, passing the target module name and the
        /// player's own homeworld info.
        /// </summary>
        private void ClickBack()
        {
            Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.CutTheScreenPanel, new object[]
            {
                Dalnoro.Enums.HotfixUIModuleName.HomeworldPanel,
                Dalnoro.Hotfix.HomeworldManager.GetSelfInfo()
            });
        }

        /// <summary>
        /// The reply is ignored while another player's homeworld is shown, so a late self-info
        /// reply does not overwrite that view.
        /// </summary>
        private void OnGetSelfInfoback()
        {
            if (this.curInfo.roleId == Dalnoro.App.User.UserManager.roleId)
            {
                var farmInfo = Dalnoro.Hotfix.HomeworldFarmManager.GetInfo(Dalnoro.App.User.UserManager.roleId);
                RefreshFramInfo(farmInfo);
            }
        }

        /// <summary>
        /// When another role's farm data arrives, this panel is reopened through CutTheScreenPanel
        /// with that role's showUserHouseInfo. The farm info must exist at this point, or the
        /// member access throws.
        /// </summary>
        private void OnReqOtherSuccess(uint roleId)
        {
            var farmInfo = Dalnoro.Hotfix.HomeworldFarmManager.GetInfo(roleId);
            Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.CutTheScreenPanel, new object[]
            {
                Dalnoro.Enums.HotfixUIModuleName.HomeworldPanel,
                farmInfo.showUserHouseInfo
            });
        }

        /// <summary>
        /// 刷新农场信息
        /// </summary>
        void RefreshFramInfo(Dalnoro.Hotfix.HomeworldFarmInfo farmInfo)
        {
            // The same farm info object is passed to all three farm-related groups.
            farmGroup.ShowInfo(farmInfo);
            farmShowGroup.ShowInfo(farmInfo);
            homeworldPlayerInfoGroup.ShowInfo(farmInfo);
        }


        /// <summary>
        /// The function-open check passes true, unlike RefreshInfo. When another player's homeworld
        /// is viewed and that player's farm info hides the house and fetter, a tip is shown and
        /// nothing opens. A null farm info lets the click through.
        /// </summary>
        private void OnClickHeroFetter(GameObject go)
        {
            if (!Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.HeroFetter, true))
            {
                return;
            }
            if (this.curInfo.roleId != Dalnoro.App.User.UserManager.roleId)
            {
                var farmInfo = Dalnoro.Hotfix.HomeworldFarmManager.GetInfo(this.curInfo.roleId);
                if (farmInfo!=null&&farmInfo.IsHideHouseFetter)
                {
                    Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("庭院主人隐藏信息"));
                    return;
                }
            }
            Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.HeroNexusPanel, this.curInfo.roleId);
        }

        /// <summary>
        /// The furniture list is ignored; any broken furniture just triggers a full RefreshInfo.
        /// </summary>
        private void OnFurnitureBreakCallback(List<Dalnoro.Hotfix.HomeworldFurnitureInfo> list)
        {
            this.RefreshInfo();
        }

        /// <summary>
        /// All three arguments are ignored; setting furniture only triggers RefreshInfo.
        /// </summary>
        private void OnSetFurnitureCallback(uint arg1, int arg2, int type)
        {
            this.RefreshInfo();
        }

        /// <summary>
        /// Uses the same guard as OnClickHeroFetter, then opens the room list for curInfo.
        /// </summary>
        public void OnClickBuilding0(GameObject btn)
        {
            if (!Dalnoro.App.User.LevelOpenVerify.IsOpen(Dalnoro.Enums.FuncFixedId.HomeworkRoom, true))
            {
                return;
            }

            if (this.curInfo.roleId != Dalnoro.App.User.UserManager.roleId)
            {
                var farmInfo = Dalnoro.Hotfix.HomeworldFarmManager.GetInfo(this.curInfo.roleId);
                if (farmInfo != null && farmInfo.IsHideHouseFetter)
                {
                    Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("庭院主人隐藏信息"));
                    return;
                }
            }

            Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.HomeworldRoomListPanel, curInfo);
        }

        /// <summary>
        /// Builds a title and a body for DesPanel. The body has one line per level definition, such
        /// as "level 2   flourish 300   rooms 4", with fields separated by three spaces. The shared
        /// builder is cleared on each call.
        /// </summary>
        public void OnClickLevelDetialBtn(GameObject btn)
        {
            string[] strs = new string[2];
            strs[0] = Dalnoro.Defined.LangDefined.GetText("房屋等级");

            sb.Clear();

            foreach (var item in Dalnoro.Defined.HomeworldDefined.GetInstance().GetLevelDefList())
            {
                sb.Append(string.Format(Dalnoro.Defined.LangDefined.GetText("房屋等级:{0}"), item.level));
                sb.Append("   ");
                sb.Append(string.Format(Dalnoro.Defined.LangDefined.GetText("需要繁荣度:{0}"), item.flourish));
                sb.Append("   ");
                sb.Append(string.Format(Dalnoro.Defined.LangDefined.GetText("房间数量:{0}"), item.roomNum));
                sb.Append("\n");
            }
            strs[1] = sb.ToString();

            Dalnoro.App.UI.UIManager.ShowModule("DesPanel", strs);
        }
        /// <summary>
        /// The help text is the text definition keyed "HomeHouse".
        /// </summary>
        public void OnClickHelp(GameObject btn)
        {
            Dalnoro.App.UI.UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("HomeHouse"));
        }
        public void OnManagerInitComplete()
        {
            this.RefreshInfo();
        }

        /// <summary>
        /// Only OnClickLevelDetialBtn uses this builder, which is reused across clicks.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
    }
}
