/*
 * Manages the choice of heroes to consume for a replace activity. selectDef is the definition
 * being worked on, optionList holds the heroes still free to pick, and _selectDict maps each cost
 * slot index to the heroes placed in it. HeroSelect switches definitions, refilling the options
 * from HeroManager and raising the clear and select callbacks. SetHeroBack moves heroes between a
 * slot and the options, and HeroCost checks every slot and encodes the chosen uids plus the target
 * id as a JSON array. Reset subscribes to hero removal, which refills the options while a
 * definition is selected.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityReplaceHandler : BaseActivityHandler
    {
        /// <summary>
        /// Null means no definition is selected.
        /// </summary>
        public ActivityReplaceDefinition selectDef = null;

        /// <summary>
        /// The full hero list from HeroManager, minus the heroes currently placed in slots.
        /// </summary>
        public List<HeroInfo> optionList = new List<HeroInfo>();

        /// <summary>
        /// Slot index to chosen heroes. The index matches the position in heroCost.list.
        /// </summary>
        private Dictionary<int, List<HeroInfo>> _selectDict = new Dictionary<int, List<HeroInfo>>();

        public Action<ActivityReplaceDefinition> OnActivityHeroSelect;

        public Action<ActivityReplaceDefinition> OnActivityClear;

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            // Only a claim without param1 clears the selection and refills the options. This path
            // does not raise OnActivityClear.
            if (string.IsNullOrEmpty(param1))
            {
                selectDef = null;

                InitHeroSelect();
            }
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void InitJson(ActivityInfo info, string json)
        {
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        { }

        public override void OnLoginOut()
        {
            HeroManager.OnHeroRemoveEvent -= OnHeroRemoveEvent;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            HeroManager.OnHeroRemoveEvent -= OnHeroRemoveEvent;
            HeroManager.OnHeroRemoveEvent += OnHeroRemoveEvent;
        }

        /// <summary>
        /// Refilling empties every slot, so choices already made are discarded when any hero is
        /// removed.
        /// </summary>
        private void OnHeroRemoveEvent(List<HeroInfo> obj)
        {
            if (selectDef != null)
            {
                InitHeroSelect();
            }
        }

        public void ClearHeroSelect()
        {
            _selectDict.Clear();
            optionList.Clear();
            // OnActivityClear is raised for the old definition before selectDef is set to null.
            if (selectDef != null)
            {
                DispatchActivityClear(selectDef);
            }
            selectDef = null;
        }

        public List<HeroInfo> SelectListByIndex(int index)
        {
            if (_selectDict.ContainsKey(index))
            {
                return _selectDict[index];
            }
            return null;
        }

        public void HeroSelect(ActivityReplaceDefinition selectDef)
        {
            // Selecting the current non-null definition again does nothing. Any other call resets
            // the slots. Passing null while nothing is selected refills the options and raises no
            // events.
            if (selectDef != this.selectDef || this.selectDef == null)
            {
                InitHeroSelect();
                if (this.selectDef != null)
                {
                    // The previous definition's clear callback fires before the assignment, and
                    // the new definition's select callback fires after it.
                    DispatchActivityClear(this.selectDef);
                }
                this.selectDef = selectDef;
                if (selectDef != null)
                {
                    DispatchActivityHeroSelect(selectDef);
                }
            }
        }

        public void InitHeroSelect()
        {
            _selectDict.Clear();
            optionList.Clear();

            optionList.AddRange(HeroManager.GetList());
        }

        /// <summary>
        /// Each slot in heroCost.list must exist and hold at least num heroes, otherwise a tip is
        /// shown and false is returned. Extra heroes in a slot are included. For example, slots
        /// [11, 12] and [13] with target 50 give "[11,12,13,50]".
        /// </summary>
        public bool HeroCost(ActivityReplaceDefinition activityDef,uint targetId, out string param1)
        {
            param1 = string.Empty;
            var arrayList = new ArrayList();
            for (var i = 0; i < activityDef.heroCost.list.Count; ++i)
            {
                // This check sits inside the loop, so with no cost slots a definition that is not
                // selected still passes.
                if (this.selectDef != activityDef)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请添加消耗的英雄!"));
                    return false;
                }
                if (!_selectDict.ContainsKey(i))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请添加消耗的英雄!"));
                    return false;
                }
                var heroList = _selectDict[i];
                if (heroList.Count < activityDef.heroCost.list[i].num)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请添加消耗的英雄!"));
                    return false;
                }
                for (var j = 0; j < heroList.Count; j++)
                {
                    arrayList.Add(heroList[j].uid);
                }
            }
            arrayList.Add(targetId);
            // With no cost slots, param1 stays empty even though the target id was added to the
            // array.
            if (activityDef.heroCost.list.Count > 0)
            {
                param1 = JsonUtil.jsonEncode(arrayList);
            }
            return true;
        }

        /// <summary>
        /// First returns the slot's old heroes to the options. A non-null hList then becomes the
        /// slot's content, reusing the existing list object, and those heroes are removed from the
        /// options. A null hList deletes the slot.
        /// </summary>
        public void SetHeroBack(int index, List<HeroInfo> hList)
        {
            List<HeroInfo> selectHeroes = null;
            if (_selectDict.TryGetValue(index, out selectHeroes))
            {
                optionList.AddRange(selectHeroes);
            }
            if (hList != null)
            {
                if (selectHeroes != null)
                {
                    selectHeroes.Clear();
                    selectHeroes.AddRange(hList);
                }
                else
                {
                    _selectDict[index] = new List<HeroInfo>();
                    _selectDict[index].AddRange(hList);
                }

                for (var i = 0; i < hList.Count; i++)
                {
                    optionList.Remove(hList[i]);
                }
            }
            else
            {
                _selectDict.Remove(index);
            }
        }


        private void DispatchActivityHeroSelect(ActivityReplaceDefinition def)
        {
            if (OnActivityHeroSelect != null)
            {
                OnActivityHeroSelect(def);
            }
        }

        private void DispatchActivityClear(ActivityReplaceDefinition def)
        {
            if (OnActivityClear != null)
            {
                OnActivityClear(def);
            }
        }
    }
}
