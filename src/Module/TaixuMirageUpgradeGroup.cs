/*
 * Drives the upgrade section of a build panel: a batch counter picks how many levels to add, and
 * the cost of all those levels is summed and shown. Item id 1 is handled as the currency cost and
 * the other level-up item as the material; labels turn red and the button grays when either is
 * short. Init must run before the counter changes, because the cost math reads the stored level
 * definition. Counter changes refresh the display, then report the count and material need through
 * OnUpGradeLevelChanage; the button checks costs again before sending ReqBuildLevelUp.
 */
using UnityEngine;
using System;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    class TaixuMirageUpgradeGroup : IGameHotFixItemInterface
    {
        BatchCounter _materialBatchCounter;
        UILabel _materialCostShow;
        GameObject _upgradeBtn;
        UIWidget _upgradeBtnWidget;
        UILabel _btnLabel;
        UILabel _costLabel;
        UISlider _uiSilder;

        ItemIconLoad _costIconLoad;

        /// <summary>
        /// 当前要升级的等级
        /// </summary>
        public Action<int,int> OnUpGradeLevelChanage;
        /// <summary>
        /// Definition one level above the current one; it is null at max level, which switches Init
        /// to the max-level state and blocks the request in OnClickUpgrade.
        /// </summary>
        TaixuMirageBuildLvDefinition _nextDef;
        TaixuMirageBuildLvDefinition _leveldef;
        TaixuMirageBuildDefinition _def;
        /// <summary>
        /// 当前需要的材料数量
        /// </summary>
        int _Needmaterial;

        public override void Awake()
        {
            _materialBatchCounter = base.transform.Find("CountOperModule").AddComponent<BatchCounter>();
            _materialCostShow = base.transform.Find("costNumberShow/CntLabel").GetComponent<UILabel>();
            _uiSilder= base.transform.Find("costNumberShow").GetComponent<UISlider>();

            _upgradeBtn = base.transform.Find("upgradeBtn").gameObject;
            _upgradeBtnWidget = _upgradeBtn.GetComponent<UIWidget>();
            _btnLabel = base.transform.Find("upgradeBtn/btnLabel").GetComponent<UILabel>();
            _costLabel = base.transform.Find("costLabel").GetComponent<UILabel>();
            _costIconLoad = base.transform.Find("costIcon").AddComponent<ItemIconLoad>();
        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int addLevel = 0)
        {
            _def = def;
            _nextDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(def.id, leveldef.level + 1);
            _leveldef = leveldef;
            var btn = _upgradeBtn.GetComponent<UIWidget>();
            if (_nextDef != null)
            {
                _costLabel.gameObject.SetActive(true);
                _materialBatchCounter.minCount = 0;
                _materialBatchCounter.CurrentValue = addLevel;
                // The max is at least 1 so one level can still be picked when resources cover
                // none; the cost check on click then refuses it.
                _materialBatchCounter.maxCount = Mathf.Max(CalcCanUpgradeNum(leveldef), 1);
                
                _btnLabel.text = LangDefined.GetText("确认升级");
                btn?.SetGray(false);
            }
            else
            {
                _materialBatchCounter.minCount = 0;
                _materialBatchCounter.CurrentValue = 0;
                _materialBatchCounter.maxCount = 0;
                _costLabel.gameObject.SetActive(false);
                _btnLabel.text = LangDefined.GetText("满级");
                btn?.SetGray(true);
            }

            UpdateLevelPussShow();
        }

        void UpdateLevelPussShow()
        {

            var mpcost = ItemManager.GetItemCount(1);
            // Costs are for the counter's current number of levels; _Needmaterial is kept so the
            // next dispatch can pass it to listeners.
            CalcNeedCost(_materialBatchCounter.CurrentValue, _leveldef, out int mpcostitem, out int materialnum, out uint materialId);
            _Needmaterial = materialnum;
            _costIconLoad.Init(materialId);
            var curmaterialshave = ItemManager.GetItemCount(materialId);
            if (mpcost < mpcostitem)
            {
                _costLabel.text = "[c]" + TextColorUtil.GetRed(App.Utils.TextUtil.ShowCostNum(mpcostitem)) + "[/c]";
            }
            else
            {
                _costLabel.text = App.Utils.TextUtil.ShowCostNum(mpcostitem);
            }

            if (curmaterialshave < materialnum)
            {
                // Text reads needed/owned, e.g. "7/5" in red when 7 are needed and 5 are held.
                _materialCostShow.text = "[c]" + TextColorUtil.GetRed(string.Format("{0}/{1}", App.Utils.TextUtil.ShowCostNum(materialnum), App.Utils.TextUtil.ShowCostNum(ItemManager.GetItemCount(materialId)))) + "[/c]"; ;
            }
            else
            {
                _materialCostShow.text = string.Format("{0}/{1}", App.Utils.TextUtil.ShowCostNum(materialnum), App.Utils.TextUtil.ShowCostNum(ItemManager.GetItemCount(materialId)));
            }

            


            // Gray whenever either cost exceeds what is owned; a count of 0 costs nothing and
            // leaves the button active.
            if (mpcost < mpcostitem || curmaterialshave < materialnum)
            {
                _upgradeBtnWidget.SetGray(true);
            }
            else
            {
                _upgradeBtnWidget.SetGray(false);
            }
        }
        /// <summary>
        /// Sums the level-up costs for the next `level` levels above leveldef and stops early if a
        /// level has no definition. materialId starts as the last non-1 id in the stored
        /// _leveldef's item list, so it is set even for a count of 0. Example: two levels needing
        /// {1:100, 5:3} and {1:200, 5:4} give money 300, material 7 and materialId 5. If several
        /// non-1 items appear, the last one enumerated wins.
        /// </summary>
        public void CalcNeedCost(int level, TaixuMirageBuildLvDefinition leveldef, out int money, out int material, out uint materialId)
        {
            
            var i = 0;
            money = 0;
            material = 0;
            materialId = 0;
            foreach (var item in _leveldef.levelupItemIds)
            {
                if(item != 1)
                    materialId = item;
            }
            // The per-item totals stay in _needResouceTemp after return; OnClickUpgrade reads them
            // to check every item, not just the two out values.
            _needResouceTemp.Clear();
            TaixuMirageBuildLvDefinition tempDef = leveldef;
            for (; i < level; i++)
            {
                tempDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(tempDef.id, tempDef.level + 1);
                if (tempDef == null)
                {
                    break;
                }
                for(int idx = 0; idx < tempDef.levelupItemIds.Length; ++idx)
                {
                    if(_needResouceTemp.ContainsKey(tempDef.levelupItemIds[idx]))
                    {
                        _needResouceTemp[tempDef.levelupItemIds[idx]] += tempDef.levelupItemNums[idx];
                    }
                    else
                    {
                        _needResouceTemp[tempDef.levelupItemIds[idx]] = tempDef.levelupItemNums[idx];
                    }
                }
            }

            foreach(var it in _needResouceTemp)
            {
                if(it.Key == 1)
                {
                    money = (int)it.Value;
                }
                else
                {
                    material = (int)it.Value;
                    materialId = it.Key;
                }
            }
        }
    /// <summary>
    /// 计算当前资源可以升级多少等级
    /// </summary>
    /// <param name="leveldef"></param>
    /// <returns></returns>
    public int CalcCanUpgradeNum(TaixuMirageBuildLvDefinition leveldef)
    {
        // Adds levels one at a time, up to 1000, keeping a running total per item. It returns how
        // many levels were fully affordable before one was not or the max level was reached.
        // Example: owning 250 of item 1 with level costs 100 then 200, the first level totals 100
        // and counts, the second totals 300 and stops, so it returns 1.
        var i = 0;
        _needResouceTemp.Clear();
            TaixuMirageBuildLvDefinition tempDef = leveldef;
            for (int cnt = 1000; i < cnt; i++)
        {
            tempDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(tempDef.id, tempDef.level + 1);
            if (tempDef == null)
            {
                break;
            }

            for (int idx = 0; idx < tempDef.levelupItemIds.Length; ++idx)
            {
                if (_needResouceTemp.ContainsKey(tempDef.levelupItemIds[idx]))
                {
                    _needResouceTemp[tempDef.levelupItemIds[idx]] += tempDef.levelupItemNums[idx];
                }
                else
                {
                    _needResouceTemp[tempDef.levelupItemIds[idx]] = tempDef.levelupItemNums[idx];
                }
            }
            bool enough = true;
            foreach (var it in _needResouceTemp)
            {
                if (ItemManager.GetItemCount(it.Key) < it.Value)
                {
                    enough = false;
                    break;
                }
            }

            if (!enough)
            {
                break;
            }
        }
        return i;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _materialBatchCounter.onChangeBack -= OnBatchCounterChanageBack;
            UIEventListener.Get(_upgradeBtn).onClick -= OnClickUpgrade;
        }
        public override void OnEnable()
        {
            _materialBatchCounter.onChangeBack += OnBatchCounterChanageBack;
            UIEventListener.Get(_upgradeBtn).onClick += OnClickUpgrade;
        }

        

        public override void Start()
        {
        }

        void DispatchUpGradeLevelChange(int upgradeLevel,int needMaterial)
        {
            OnUpGradeLevelChanage?.Invoke(upgradeLevel,needMaterial);
        }

        /// <summary>
        /// The refresh has to run first, because it updates _Needmaterial, which is then passed to
        /// listeners with the count.
        /// </summary>
        void OnBatchCounterChanageBack()
        {
            UpdateLevelPussShow();
            DispatchUpGradeLevelChange(_materialBatchCounter.CurrentValue, _Needmaterial);
        }

        void OnClickUpgrade(GameObject btn)
        {
            if(_materialBatchCounter.CurrentValue == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择升级等级"), 1f);
                return;
            }

            // A build other than id 1 cannot rise past build 1's level; e.g. build 1 at level 5,
            // this build at 3 and a count of 3 gives 6, which is refused.
            if(_def.id != 1)
            {
                if (_materialBatchCounter.CurrentValue + _leveldef.level > TaixuMirageManager.GetBuildInfoById(1).level)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("无法超过{0}等级"), TaixuMirageBuildDefined.GetInstance().GetDef(1).name), 1f);
                    return;
                }
            }
            // Refills _needResouceTemp just before the check, so the tip names the first item
            // found short among all required items.
            CalcNeedCost(_materialBatchCounter.CurrentValue, _leveldef, out int mpcostitem, out int materialnum, out uint materialId);
            foreach (var item in _needResouceTemp)
            {
                if (ItemManager.GetItemCount(item.Key) < item.Value)
                {
                    UIManager.ShowFloatTips(String.Format(LangDefined.GetText("{0}不足,无法升级"), ItemDefined.GetInstance().GetItemName(item.Key)), 1f);
                    return;
                }
            }
            

            // The request carries the build id and the number of levels to add, not the target
            // level.
            if (_nextDef != null)
            {
                TaixuMirageManager.ReqBuildLevelUp(_def.id, (uint)_materialBatchCounter.CurrentValue);
            }
        }

        /// <summary>
        /// Scratch map from item id to summed count, cleared at the start of each cost pass; its
        /// contents hold only until the next pass.
        /// </summary>
        private Dictionary<uint, uint> _needResouceTemp = new Dictionary<uint, uint>();
    }
}
