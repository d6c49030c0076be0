/*
 * Fills the seven-day login activity group. Init stores the ActivityInfo, gives each day item
 * built in Awake an ActivityLoginDayInfo for the matching child definition, and sets the
 * description. It then updates the order of the ScrollView's UIPanel and loads or clears the unit
 * picture according to the "unitImgId" pass data. The remaining-time label is set once in Init and
 * then refreshed every second while the group is enabled, through the seconds tick.
 * ActivityListInfoToReset reruns Init with the activity looked up again by id.
 */
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.Defined.Hotfix;
using Dalnoro.App.Unit;
using Dalnoro.App.Item;

namespace Dalnoro.Module
{
    public class ActivitySevenDayLoginNewGroup : IGameHotFixActivityPanelInterface
    {
        private ActivityInfo _activityInfo;
        private PrefabMount _prefabMount;

        private UILabel _desLabel;

        private UILabel _timeLabel;

        private UILabel _stepDesLabel;
        /// <summary>
        /// Day items, one per child of ScrollView/Grid in prefab order; child definitions beyond
        /// this count get no item.
        /// </summary>
        List<ActivitySevenDayLoginNewItem> _LoginDayItems = new List<ActivitySevenDayLoginNewItem>();
        private PreviewLoad unitTextureLoader;
        private UITexture unitTexture;

        private UIModelView _showModel;
        public override void ActivityListInfoToReset()
        {
            if (_activityInfo != null)
            {
                // The info is looked up again by id so that Init works on the current data. An id
                // that is no longer found leaves the panel unchanged.
                var info = ActivityManager.GetActivityInfo(_activityInfo.id);
                if (info != null)
                {
                    Init(info);
                }
            }
        }


        public override void Awake()
        {
            unitTexture = transform.Find("BgTexture/Texture").GetComponent<UITexture>();
            unitTextureLoader = unitTexture.gameObject.AddComponent<PreviewLoad>();
            _prefabMount = transform.GetComponent<PrefabMount>();

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _stepDesLabel = transform.Find("StepDesLabel").GetComponent<UILabel>();
            var trans = transform.Find("ScrollView/Grid");

            // Each grid child gets a HotfixItem bound to ActivitySevenDayLoginNewItem by type
            // name, and its panel is kept for RefreshItem.
            for (int i = 0; i < trans.childCount; i++)
            {
                var item = trans.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(ActivitySevenDayLoginNewItem).Name);
                _LoginDayItems.Add(item.panel as ActivitySevenDayLoginNewItem);
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public void CompleteUnitBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _activityInfo = info;
            RefreshItem();
            RefreshUI();
            UIUtil.UpdatePanelOrder(transform.Find("ScrollView").GetComponent<UIPanel>(), 1);

            var unitId = string.Empty;
            // The stored string is converted with ToUInt32 before loading. When the key is absent,
            // the loader is cleared so an earlier picture does not remain.
            if (info.definition.passHotData.TryGetValue("unitImgId", out unitId))
            {
                var id = unitId.ToUInt32();
                unitTextureLoader.Init("Preview/Activity", id, LangManager.systemLang);
            }
            else
            {
                unitTextureLoader.Clear();
            }

            SecondsInvoke();
        }

        private void RefreshItem()
        {
            // Ends as the index of the first day for which IsGetAwardOver is false, or -1 when
            // every day reports true.
            int outNun = -1;

            var list = new List<ActivityLoginDayInfo>();
            for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
            {
                var info = new ActivityLoginDayInfo();
                info.activityInfo = _activityInfo;
                // The as cast yields null for a child that is not an ActivityLoginDayDefinition.
                info.activityDef = _activityInfo.definition.childList[i] as ActivityLoginDayDefinition;
                if (outNun == -1 && !ActivityManager.IsGetAwardOver(_activityInfo, info.activityDef))
                {
                    outNun = i;
                }

                // Days beyond the number of prefab items are still added to list but are not
                // displayed.
                if (i < _LoginDayItems.Count)
                {
                    _LoginDayItems[i].Init(info);
                    _LoginDayItems[i].RefreshUI();
                }

                list.Add(info);
            }
        }

        private void SecondsInvoke()
        {
            // An end time of DateTime.MaxValue counts as open-ended, so the countdown label is
            // hidden.
            if (_activityInfo != null && _activityInfo.endTime < System.DateTime.MaxValue)
            {
                var timeDes = string.Empty;
                ActivityManager.GetActivityTimeDes(out timeDes, _activityInfo);
                _timeLabel.text = timeDes;
                _timeLabel.gameObject.SetActive(true);
            }
            else
            {
                _timeLabel.gameObject.SetActive(false);
            }
        }

        private void RefreshUI()
        {
            _desLabel.text = _activityInfo.definition.des;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with the registration in OnEnable so the timer runs only while the group is
            // enabled.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        public override void Start()
        {
        }
    }
}
