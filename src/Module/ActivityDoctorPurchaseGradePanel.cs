/*
 * Shows the upgrade purchase offers of the doctor activity that is currently shown as a shortcut,
 * in a horizontal loop scroll view. Init builds one row info per upgrade parameter with a nonzero
 * purchase limit. Init also picks a centered or left pivot depending on how many 307-wide cells
 * fit the view. OnEnable and OnDisable add and remove the close-button and activity-push handlers
 * as a pair. A push for any doctor activity that has lab data re-runs Init, so the list refreshes
 * while the panel is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityDoctorPurchaseGradePanel : IGameHotFixPanelInterface
    {
        private PrefabMount prefabMount;
        private UnityEngine.GameObject purchaseItem;
        private HotfixCurrencyLoopScrollView _sv;
        private UnityEngine.GameObject closeBtn;

        private int _num;
        private UnityEngine.Coroutine _coroutine;

        public override void Awake()
        {
            maskClickClose = false;
            isOpenTweenScale = true;

            prefabMount = gameObject.GetComponent<PrefabMount>();
            purchaseItem = prefabMount.GetGameObject("ActivityDoctorPurchaseGradeItem");
            closeBtn = transform.Find("CloseButton").gameObject;
            
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(purchaseItem, ArrangeDirection.Horizontal, 307, 200, 0, 1, false);
            // Number of 307-wide cells that fit the view width. For example, a view width of 1000
            // gives 3.2, truncated to 3. Init uses it to decide whether the content should be
            // centered.
            _num = (int) (_sv.GetComponent<UIPanel>().GetViewSize().x/307f);
            
            gameObject.GetComponent<UIPanel>().addOrder = 2;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // A pending lateFrame coroutine is stopped here so it does not touch the scroll view
            // after the panel is disabled.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            UIEventListener.Get(closeBtn).onClick -= OnClose;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(closeBtn).onClick += OnClose;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
        }

        public override void Start()
        {
            
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            gameObject.SetActive(true);
            
            var infos = ActivityManager.GetActivityListByType("doctor", true);
            // Picks the first doctor activity whose show state is Shortcut. The following lines
            // read info.id without a null check.
            var info = infos.Find(x => ActivityManager.IsShowActivity(x) == TouchState.Shortcut);
            var data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(info.id);
            var def = HotActivityExtendDefined.GetDoctorLabExtendDef(info.id, 0);
            // If the lab is already at max level, there is nothing to sell, so the panel hides
            // itself and no list is built.
            if (data.level >= def.def.maxLevel)
            {
                UIManager.HideModule(nameof(ActivityDoctorPurchaseGradePanel), true);
                return;
            }
            var list = new List<HotfixCurrencyLoopBaseInfo>();
            var index = 0;
            foreach (var upgradeParam in def.upgradeParams)
            {
                var temp = new ActivityDoctorPurchaseGradeItemInfo();
                var awardDef = AwardDefined.GetInstance().GetAwardDefinition(upgradeParam.awardId);
                temp.awardId = upgradeParam.awardId;
                temp.activityId = info.id;
                temp.upLevel = upgradeParam.upLevel;
                // The price is parsed from the award's cost string, and srcPrice is the award's
                // pre-discount price, which feeds the discount property.
                temp.price = awardDef._costNumString.ToInt32();
                temp.srcPrice = (int) awardDef.prePrice;
                temp.limitNum = HotActivityDoctorLabData.GetLevelNum(info.id, upgradeParam.awardId, upgradeParam.limitNum);
                temp.index = index++;
                var lbi = new HotfixCurrencyLoopBaseInfo();
                lbi.uid = upgradeParam.awardId;
                lbi.hotfixExtendedDict = new Dictionary<string, object>();
                lbi.hotfixExtendedDict["info"] = temp;
                // Offers whose remaining limit is 0 are left out of the list. The index still
                // advances, so the index values of the shown rows can have gaps.
                if (temp.limitNum != 0)
                {
                    list.Add(lbi);
                }
            }

            // When fewer rows than _num exist, the rows cannot fill the view. The content is then
            // centered, and its position is reset one frame later.
            if (_num > list.Count)
            {
                _sv.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
                // The coroutine is only started while the object is active in the hierarchy;
                // otherwise the pivot change alone applies.
                if (gameObject.activeInHierarchy)
                {
                    _coroutine = Tick.StartCoroutineInvoke(lateFrame());
                }
            }
            else
            {
                _sv.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Left;
            }
            _sv.Init(list, 0, true);
        }

        public IEnumerator lateFrame()
        {
            // Waits one frame so the items added by _sv.Init below exist before ResetPosition
            // recalculates the scroll bounds.
            yield return null;
            _sv.GetComponent<UIScrollView>().ResetPosition();
            _coroutine = null;
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
            UIManager.HideModule(GetType().Name, true);
        }

        /// <summary>
        /// Ignores pushes for unknown activities, activities without a definition and non-doctor
        /// types. The bool flag is not used.
        /// </summary>
        private void OnActivityPushChange(uint id, bool flag)
        {
            var info = ActivityManager.GetActivityInfo(id);
            if (info == null || info.definition == null)
            {
                return;
            }

            if (info.definition.type != "doctor")
            {
                return;
            }

            var data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(id);
            if (data != null)
            {
                Init(null, false);
            }
        }
    }
}
