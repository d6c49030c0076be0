/*
 * Runs the grain activity page: a plant button or a tree image, a scrolling list of tasks, and
 * reward boxes placed along a vertical step slider. Init fetches the shared ActivityGrainData by
 * activity id, builds or reuses the task rows, then calls Refesh. Refesh chooses between the
 * planting view and the growing view and lays out the box items. Task and box items are pooled in
 * two lists and all receive the same data object, so they read the same state this panel reads.
 * Server pushes, list updates, joins and some award events call Refesh, and a per-second tick
 * updates the time label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    internal class ActivityGrainPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _timeLabel = null;
        private UILabel _desLabel = null;
        private UILabel _stepLabel = null;
        private GameObject _plantBtn = null;
        private UITexture _treeTex = null;
        private UIScrollView _taskSv = null;
        private UIGrid _taskGrid = null;
        private UISlider _boxSlider = null;
        private GameObject _boxPosObj = null;

        /// <summary>
        /// Stays null until Init finds data for the activity. Only OnGetActivityListInfo checks it
        /// before calling Refesh.
        /// </summary>
        private ActivityGrainData _data = null;

        private TextureMount _texMount = null;
        private GameObject _taskItemPrefab = null;
        private GameObject _boxItemPrefab = null;

        /// <summary>
        /// Pools kept across Init and Refesh calls. Rows beyond the current count are hidden, not
        /// destroyed, so each list only grows.
        /// </summary>
        private List<ActivityGrainTaskItem> _taskItemList = new List<ActivityGrainTaskItem>();
        private List<ActivityGrainBoxItem> _boxItemList = new List<ActivityGrainBoxItem>();

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = this.transform.Find("DesLabel").GetComponent<UILabel>();
            _stepLabel = this.transform.Find("StepLabel").GetComponent<UILabel>();
            _plantBtn = this.transform.Find("PlantButton").gameObject;
            _treeTex = this.transform.Find("TreeTex").GetComponent<UITexture>();
            _taskSv = this.transform.Find("TaskSv").GetComponent<UIScrollView>();
            _taskGrid = _taskSv.transform.Find("Grid").GetComponent<UIGrid>();
            _boxSlider = this.transform.Find("BoxStage/Slider").GetComponent<UISlider>();
            _boxPosObj = this.transform.Find("BoxStage/BoxPos").gameObject;

            _texMount = this.transform.GetComponent<TextureMount>();
            PrefabMount pm = this.transform.GetComponent<PrefabMount>();
            // Prefabs are looked up by name on the PrefabMount, then created under the task grid
            // or the box anchor and given their logic through a HotfixItem component.
            _taskItemPrefab = pm.GetGameObject("ActivityGrainTaskItem");
            _boxItemPrefab = pm.GetGameObject("ActivityGrainBoxItem");
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_plantBtn).onClick += this.OnClickPlant;
            // OnDisable removes the tick and all four events, so a hidden panel neither updates
            // its time nor refreshes.
            Tick.AddSecondsInvoke(OnTime);
            ActivityManager.OnServicePushActivityChange += this.OnActivityDataChange;
            ActivityManager.OnGetActivityListInfo += this.OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += this.OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent += this.OnGetActivityAwardEvent;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_plantBtn).onClick -= this.OnClickPlant;
            Tick.RemoveSecondsInvoke(OnTime);
            ActivityManager.OnServicePushActivityChange -= this.OnActivityDataChange;
            ActivityManager.OnGetActivityListInfo -= this.OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= this.OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= this.OnGetActivityAwardEvent;
        }

        public override void Init(ActivityInfo info)
        {
            _data = HotfixActivityManager.activityGrainHandler.GetData(info.id);
            if (_data != null)
            {
                // Task rows come from the related activity's child definitions. This activity's
                // own children are the grain boxes used in Refesh.
                ActivityInfo relationActivity = base.activityInfo.relationInfo;
                List<BaseChildActivityDefinition> tmpChildDefinition = relationActivity.definition.childList;
                List<PilePrizeInfo> tmpPileInfoList = ActivityManager.activityPilePrizeHandler.GetListById(relationActivity);

                // Row i reuses pooled item i if there is one. Otherwise a child is created, given
                // a HotfixItem named for the task item and awakened, and its logic object is read
                // from hotfixItem.panel.
                for (int i = 0; i < tmpChildDefinition.Count; i++)
                {
                    ActivityGrainTaskItem taskItem = null;
                    if (i < _taskItemList.Count)
                    {
                        taskItem = _taskItemList[i];
                        taskItem.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject go = NGUITools.AddChild(_taskGrid.gameObject, _taskItemPrefab);
                        HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                        if (hotfixItem == null)
                        {
                            hotfixItem = go.AddComponent<HotfixItem>();
                        }
                        hotfixItem.hotfixName = "ActivityGrainTaskItem";
                        hotfixItem.InitAwake();
                        taskItem = hotfixItem.panel as ActivityGrainTaskItem;
                        _taskItemList.Add(taskItem);
                    }

                    ActivityPilePrizeDefinition def = tmpChildDefinition[i] as ActivityPilePrizeDefinition;
                    // Progress is matched by subId. If the handler returns null, an empty list or
                    // no matching entry, the row gets null and shows 0 against its stepMax.
                    PilePrizeInfo pileInfo = tmpPileInfoList != null && tmpPileInfoList.Count > 0 ? tmpPileInfoList.Find(x => x.subId == def.subId) : null;
                    taskItem.Init(pileInfo, def, _data);
                }

                for (int i = tmpChildDefinition.Count; i < _taskItemList.Count; i++)
                {
                    _taskItemList[i].gameObject.SetActive(false);
                }

                // Repositioning the grid and resetting the scroll view lay out rows that were just
                // added or hidden and return the list to its start.
                _taskGrid.repositionNow = true;
                _taskSv.ResetPosition();

                Refesh();
            }
        }

        private void Refesh()
        {
            // When planting is not possible the page shows the growing view: the tree image
            // replaces the plant button, and the boxes follow the current flower's sub-list.
            bool isCanWater = !_data.IsCanPlant();
            _plantBtn.SetActive(!isCanWater);
            _treeTex.gameObject.SetActive(isCanWater);

            List<ActivityGrainDefinition> tmpList = null;
            if (isCanWater)
            {
                ActivityGrainDefinition st = null;
                // Takes the first stage whose target is at or above the current step. With targets
                // 10, 20, 30 and step 15, the image of the 20 stage is used. If every target is
                // below the step, the previous texture stays.
                for (int i = 0; i < _data.currentSubList.Count; i++)
                {
                    if (_data.currentSubList[i].target >= _data.step)
                    {
                        st = _data.currentSubList[i];
                        break;
                    }
                }
                if (st != null)
                {
                    _treeTex.mainTexture = _texMount.GetTexture(st.imgId.ToString());
                }
                tmpList = _data.currentSubList;
            }
            else
            {
                // In the planting view the boxes preview the first entry of flowerSubList. They
                // are gathered from this activity's children that share its itemId, so
                // flowerSubList needs at least one entry here.
                tmpList = new List<ActivityGrainDefinition>();
                
                uint itemId = _data.flowerSubList[0].itemId;
                List<BaseChildActivityDefinition> tmpChildDefinition = base.activityInfo.definition.childList;
                for (int i = 0; i < tmpChildDefinition.Count; i++)
                {
                    ActivityGrainDefinition def = tmpChildDefinition[i] as ActivityGrainDefinition;
                    if (def.itemId == itemId)
                    {
                        tmpList.Add(def);
                    }
                }
            }

            // Converts steps into slider units. A slider 400 high with stepMax 100 gives 4 per
            // step, so a box with target 50 sits at y 200 under the box anchor. Only y changes,
            // and x keeps the prefab's value.
            float per = _boxSlider.GetComponent<UIWidget>().height / (float)_data.stepMax;
            for (int i = 0; i < tmpList.Count; i++)
            {
                ActivityGrainBoxItem item = null;
                if (i < _boxItemList.Count)
                {
                    item = _boxItemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(_boxPosObj, _boxItemPrefab);
                    HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                    if (hotfixItem == null)
                    {
                        hotfixItem = go.AddComponent<HotfixItem>();
                    }
                    hotfixItem.hotfixName = "ActivityGrainBoxItem";
                    hotfixItem.InitAwake();
                    item = hotfixItem.panel as ActivityGrainBoxItem;
                    _boxItemList.Add(item);
                }
                // Init runs before positioning and redraws the box state, so reused boxes take
                // their new target and claim state on every Refesh.
                item.Init(tmpList[i], _data);
                Vector2 pos = item.gameObject.transform.localPosition;
                pos.y = per * (float)tmpList[i].target;
                item.gameObject.transform.localPosition = pos;
            }
            for (int i = tmpList.Count; i < _boxItemList.Count; i++)
            {
                _boxItemList[i].gameObject.SetActive(false);
            }

            // The slider fill and the label use the same step and stepMax. For example, step 25 of
            // 100 gives 0.25 and the text 25/100.
            _boxSlider.value = (float)_data.step / (float)_data.stepMax;
            _stepLabel.text = _data.step.ToString() + "/" + _data.stepMax.ToString();
        }

        public void OnActivityDataChange(uint id, bool flag)
        {
            if (id == this.activityInfo.id)
            {
                Refesh();
            }
        }

        public void OnGetActivityListInfo()
        {
            if (_data != null)
            {
                Refesh();
            }
        }
        public void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            if (activityId == this.activityInfo.id)
            {
                this.Refesh();
            }
        }
        private void OnGetActivityAwardEvent(uint activityId, uint subId, string type)
        {
            // Award events redraw the panel only once planting is possible again, which switches
            // the page back to the planting view. Other award changes are handled by the box and
            // task items' own handlers.
            if (activityId == this.activityInfo.id && _data.IsCanPlant())
            {
                this.Refesh();
            }
        }

        private void OnClickPlant(GameObject go)
        {
            // The plant panel opens only while planting is possible and receives the shared data
            // object.
            if (_data.IsCanPlant()) {
                UIManager.ShowModule(HotfixUIModuleName.ActivityGrainPlantPanel, _data);
            }
        }

        private void OnTime()
        {
            string des = string.Empty;
            // Called each second while enabled. The description is rebuilt from the activity info
            // every time, with the third argument true.
            ActivityManager.GetActivityTimeDes(out des, base.activityInfo, true);
            _timeLabel.text = des;
        }

        public override void CompleteBg(GameObject go) { }
        public override void CompleteTitle(GameObject go) { }

        public override void Start(){}
        public override void OnDestory(){}
    }
}
