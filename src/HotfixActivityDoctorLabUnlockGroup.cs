/*
 * Adds behavior to the ActivityDoctorLabUnlockGroup popup, which offers the normal (A) and super
 * (B) doctor-lab packages, through static methods that take the group as their first argument.
 * Awake finds the child nodes, caches them in static fields and builds the opening tween, panel
 * depths and two reward scroll views. Init then fills each package section from the passed data,
 * hiding any section whose cost award is not defined and centering the one left. The buy handlers
 * check open state, purchase eligibility and meal before confirming and sending a join request,
 * and OnActivityJoinResult clears the meal param for the popup's activity. The group's private
 * fields are read and written by name through ClassPrivateTool.
 */
using Qingame;
using Dalnoro;
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.Mount;
using Dalnoro.Module;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

[wxb.ReplaceType(typeof(ActivityDoctorLabUnlockGroup))]
[AutoInitAndRelease]
public class HotfixActivityDoctorLabUnlockGroup
{
    /// <summary>
    /// Each is invoked at the start of the same-named method below, before the extra work done
    /// here.
    /// </summary>
    private static wxb.Hotfix __Hotfix_Awake;
    private static wxb.Hotfix __Hotfix_OnEnable;
    private static wxb.Hotfix __Hotfix_OnDisable;
    private static wxb.Hotfix __Hotfix_OnActivityJoinResult;

    /// <summary>
    /// Static caches filled in Awake and read by Init and OnClickClose; a later Awake overwrites
    /// them, so they point at the last group awoken.
    /// </summary>
    private static GameObject _normalNode;
    private static GameObject _superNode;
    private static UILabel _superLabel; // 标题说明
    private static GameObject _closeBtn; 
    private static TweenScale _tweenScale;
    private static HotfixCurrencyLoopScrollView _normalRewardSV;

    [ReplaceFunction]
    private static void Awake(ActivityDoctorLabUnlockGroup group)
    {
        __Hotfix_Awake.Invoke(group);

        _normalNode = group.transform.Find("Normal").gameObject;
        _superNode = group.transform.Find("Super").gameObject;
        _superLabel = group.transform.Find("Super/Label").GetComponent<UILabel>();
        _closeBtn = group.transform.Find("CloseButton").gameObject;

        // A 0.15-second scale from 0.6 to full size, kept disabled so it only plays when Init
        // restarts it.
        _tweenScale = UITweener.Begin<TweenScale>(group.gameObject, 0.15f, 0);
        _tweenScale.from = 0.6f * Vector3.one;
        _tweenScale.to = Vector3.one;
        _tweenScale.enabled = false;

        //替换层级
        UIPanel uiPanel = group.GetComponent<UIPanel>();
        // Places the popup one depth above its parent's panel so it draws over it; the parent is
        // expected to have a UIPanel. Example: parent depth 5 gives 6.
        if (uiPanel != null)
        {
            uiPanel.depth = group.transform.parent.GetComponent<UIPanel>().depth + 1;
        }

        // The super reward scroll's panel order is updated only when that node exists.
        Transform trans = group.transform.Find("Super/RewardScroll");
        if (trans != null)
        {
            UIUtil.UpdatePanelOrder(trans.GetComponent<UIPanel>(), 1);
        }

        // 超级奖励scrollView
        group.transform.Find("Super/RewardScroll").AddComponent<AwardPreviewList>().ConfigScrollView(group.transform.GetComponent<PrefabMount>().GetGameObject("ActivityDoctorLabUnlockIcon"), ArrangeDirection.HORIZONTAL, 95, 95, 0, 4, true);

        //普通购买奖励
        GameObject commonItem = group.transform.GetComponent<PrefabMount>().GetGameObject("NormalRewardItem");
        // Wraps the normal reward prefab as a loop item whose hotfixName is the CommonIconLoopItem
        // class name.
        HotfixCurrencyLoopBaseItem baseItem = commonItem.AddComponent<HotfixCurrencyLoopBaseItem>();
        baseItem.hotfixName = typeof(CommonIconLoopItem).Name;

        _normalRewardSV = group.transform.Find("Normal/AwardPart").AddComponent<HotfixCurrencyLoopScrollView>();
        _normalRewardSV.ConfigScrollView(commonItem, ArrangeDirection.HORIZONTAL, 95, 95, 0, 4, true);
        // GetComponentInParent also checks the group itself, so with the group's panel at depth 6
        // the normal scroll gets 7 and draws above the popup body.
        _normalRewardSV.transform.GetComponent<UIPanel>().depth = group.transform.GetComponentInParent<UIPanel>().depth + 1;
    }

    [ReplaceFunction]
    private static void OnEnable(ActivityDoctorLabUnlockGroup group)
    {
        __Hotfix_OnEnable.Invoke(group);
        // The handler is added on enable and removed on disable, so reopening the popup does not
        // stack close handlers.
        UIEventListener.Get(_closeBtn).onClick += OnClickClose;
    }

    [ReplaceFunction]
    private static void OnDisable(ActivityDoctorLabUnlockGroup group)
    {
        __Hotfix_OnDisable.Invoke(group);
        UIEventListener.Get(_closeBtn).onClick -= OnClickClose;
    }

    [ReplaceFunction]
    private static void Init(ActivityDoctorLabUnlockGroup group, ActivityDoctorLabData data)
    {
        // Null data returns before anything changes, so the popup keeps whatever it showed before.
        if (data == null)
        {
            return;
        }
        _tweenScale.enabled = true;
        _tweenScale.ResetToBeginning();
        _tweenScale.PlayForward();
        // Records today's UTC date, as yyyy-MM-dd, under the ActivityLabDocLastOpentime preference
        // key.
        PlayerPrefs.SetString("ActivityLabDocLastOpentime", DateTime.UtcNow.ToString("yyyy-MM-dd"));
        // The buy handlers and OnActivityJoinResult read _data back from the group, so a buy click
        // expects Init to have set it.
        ClassPrivateTool.SetPrivateField(group, "_data", data);
        ClassPrivateTool.SetPrivateField(group, "_curLevel", data.level);

        int meal = 0;
        //普通购买奖励
        AwardDefinition normalAwardDef = AwardDefined.GetInstance().GetAwardDefinition(data.def.cost1.id);
        ActivityInfo doctorInfo = null;
        // The normal section appears only when cost1 names a defined award.
        if (normalAwardDef != null)
        {
            meal++;
            _normalNode.SetActive(true);
            // Uses the first doctor activity currently shown; when none is shown, doctorInfo stays
            // null and the normal reward list is not refreshed.
            var doctorList = ActivityManager.GetActivityListByType("doctor", true);
            for (int i = 0; i < doctorList.Count; ++i)
            {
                if (ActivityManager.IsShowActivity(doctorList[i]) == ActivityShowState.Show)
                {
                    doctorInfo = doctorList[i];
                    break;
                }
            }

            if (doctorInfo != null)
            {
                var childList = doctorInfo.definition.childList;

                List<ActivityDoctorLabDefinition> passDefList = new List<ActivityDoctorLabDefinition>();
                // Children are kept only when their passHotData matches the activity's current
                // sequence, and of those only actType 2 entries feed the normal reward list.
                var sequence = ActivityRewardShowUtil.GetSequence(doctorInfo).ToString();

                for (int i = 0; i < childList.Count; ++i)
                {
                    if (ActivityRewardShowUtil.IsEqualSequce(sequence, childList[i].passHotData))
                    {
                        passDefList.Add(childList[i] as ActivityDoctorLabDefinition);
                    }
                }

                List<ActivityDoctorLabDefinition> normalAwardDefList = new List<ActivityDoctorLabDefinition>();
                for (int i = 0; i < passDefList.Count; ++i)
                {
                    if (passDefList[i].actType == 2)
                    {
                        normalAwardDefList.Add(passDefList[i]);
                        continue;
                    }
                }

                // Duplicate reward items are summed by id, then each merged award is wrapped for
                // the loop scroll under the Info key.
                var finalDefList = MergeRepeat1(normalAwardDefList);
                List<HotfixCurrencyLoopBaseInfo> finalNormalDefList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < finalDefList.Count; ++i)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["Info"] = finalDefList[i];
                    finalNormalDefList.Add(info);
                }
                _normalRewardSV.Init(finalNormalDefList, showMax: false);
            }

            (ClassPrivateTool.GetPrivateField(group, "_normalCostLabel") as UILabel).text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(data.def.cost1.id));
            (ClassPrivateTool.GetPrivateField(group, "_disCountLabel") as UILabel).text = HotPayDefined.GetPayDiscountDes(data.def.discount);
        }
        else
        {
            _normalNode.SetActive(false);
        }

        // 超级购买配置
        AwardDefinition superAwardDef = AwardDefined.GetInstance().GetAwardDefinition(data.def.cost2.id);
        // The super section likewise needs cost2 to name a defined award; its labels show the
        // price, a discount-based old price and texts formatted with addLevel.
        if (superAwardDef != null)
        {
            meal++;
            _superNode.SetActive(true);

            (ClassPrivateTool.GetPrivateField(group, "_superCostLabel") as UILabel).text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(superAwardDef.id));

            (ClassPrivateTool.GetPrivateField(group, "_superOldCostLabel") as UILabel).text = HotPayDefined.GetPayConvertShowWithDiscount(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(superAwardDef.id), data.def.discount);
            (ClassPrivateTool.GetPrivateField(group, "_superTitle") as UILabel).text = string.Format(LangDefined.GetText("B 解锁 + 升{0}级"), data.def.addLevel);
            var lang1 = LangDefined.GetText("开通后获得A套餐所有奖励,\n立即提升{0}级并获得以下奖励");
            (ClassPrivateTool.GetPrivateField(group, "_superDesLabel") as UILabel).text = string.Format(LangDefined.GetText(lang1), data.def.addLevel);
            _superLabel.text = string.Format(LangDefined.GetText("立即提升{0}级并获得以下奖励"), data.def.addLevel);
            {
                List<AwardPreviewItemInfo> list = new List<AwardPreviewItemInfo>();
                var childList = ActivityManager.GetActivityInfo(data.activityId).definition.childList;
                // The super preview covers levels above the current one up to current plus
                // addLevel, capped at maxLevel. Example: level 8, addLevel 5 and maxLevel 10 give
                // 13, capped to 10, so children of levels 9 and 10 with a matching sequence
                // contribute all their items.
                uint unlockLevel = data.level + data.def.addLevel;
                unlockLevel = unlockLevel < data.def.maxLevel ? unlockLevel : data.def.maxLevel;
                // Uses doctorInfo from the normal branch, or this popup's activity when the normal
                // package has no award.
                var sequence = ActivityRewardShowUtil.GetSequence(doctorInfo ?? ActivityManager.GetActivityInfo(data.activityId)).ToString();
                for (int i = 0; i < childList.Count; ++i)
                {
                    ActivityDoctorLabDefinition def = childList[i] as ActivityDoctorLabDefinition;
                    if (def.level <= unlockLevel
                        && def.level > data.level
                        && ActivityRewardShowUtil.IsEqualSequce(sequence, def.passHotData))
                    {
                        for (int index = 0; index < def.itemList.list.Count; index++)
                        {
                            var newItem = new AwardPreviewItemInfo()
                            {
                                def = def.itemList.list[index]
                            };
                            list.Add(newItem);
                        }
                    }
                }

                AwardPreviewList previewList = ClassPrivateTool.GetPrivateField(group, "_awardSv") as AwardPreviewList;
                // Items that repeat across levels are merged into one entry per id before filling
                // the group's _awardSv list.
                var _list = MergeRepeat2(list);
                previewList.Init(_list, showMax: false);
            }
        }
        else
        {
            _superNode.SetActive(false);
        }

        // With both sections shown, they sit side by side at x -230 and 230, y -33; with one, it
        // moves to the origin; with neither, positions are left alone.
        if (normalAwardDef != null && superAwardDef != null)
        {
            _normalNode.transform.localPosition = new Vector3(-230, -33, 0);
            _superNode.transform.localPosition = new Vector3(230, -33, 0);
        }
        else if (normalAwardDef != null)
        {
            _normalNode.transform.localPosition = Vector3.zero;
        }
        else if (superAwardDef != null)
        {
            _superNode.transform.localPosition = Vector3.zero;
        }
    }

    [ReplaceFunction]
    private static void OnClickBuyNormal(ActivityDoctorLabUnlockGroup group, GameObject go)
    {
        // Checks run in order: activity open, purchase allowed, and meal still below MEAL_NORMAL;
        // the first failure shows a floating tip and stops.
        ActivityDoctorLabData _data = ClassPrivateTool.GetPrivateField(group, "_data") as ActivityDoctorLabData;
        if (ActivityManager.GetActivityOpenState(_data.activityId) != ActivityOpenState.OPENING)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("不在活动开启时间"));
            return;
        }

        if (!HotActivityDoctorLabMainGroup.CanBuy())
        {
            UIManager.ShowFloatTips(LangDefined.GetText("会员等级不够"));
            return;
        }

        if (_data.meal >= ActivityDoctorLabData.MEAL_NORMAL)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("已解锁高级研发"));
            return;
        }

        DateTime _lastClickTime = (DateTime)ClassPrivateTool.GetPrivateField(group, "_lastClickTime");
        string content = LangDefined.GetText("是否确认购买A套餐?");
        // Only confirming the alert sends the join request, using the first child's subId and the
        // normal-buy param, then stamps _lastClickTime and marks the purchase as not super.
        UIManager.ShowAlert("DefaultConfirmAlertPanel", content, (object o) =>
        {
            uint subId = ActivityManager.GetActivityInfo(_data.activityId).definition.childList[0].subId;
            ActivityManager.ReqJoinActivity(_data.activityId, subId, ActivityConstant.DocotorBuyNormalParam, HotActivityDoctorLabMainGroup.selectGroup);
            ClassPrivateTool.SetPrivateField(group, "_lastClickTime", TimeManager.GetServerLocalDateTime());
            ClassPrivateTool.SetPrivateField(group, "_isBuySupper", false);
        });
    }

    [ReplaceFunction]
    private static void OnClickBuySuper(ActivityDoctorLabUnlockGroup group, GameObject go)
    {
        // Same three checks as OnClickBuyNormal, including the MEAL_NORMAL threshold.
        ActivityDoctorLabData _data = ClassPrivateTool.GetPrivateField(group, "_data") as ActivityDoctorLabData;
        if (ActivityManager.GetActivityOpenState(_data.activityId) != ActivityOpenState.OPENING)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("不在活动开启时间"));
            return;
        }

        if (!HotActivityDoctorLabMainGroup.CanBuy())
        {
            UIManager.ShowFloatTips(LangDefined.GetText("会员等级不够"));
            return;
        }

        if (_data.meal >= ActivityDoctorLabData.MEAL_NORMAL)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("已解锁高级研发"));
            return;
        }

        DateTime _lastClickTime = (DateTime)ClassPrivateTool.GetPrivateField(group, "_lastClickTime");
        // When the level gain would pass maxLevel, the alert states how many levels remain and the
        // request is sent with subId 0. Example: level 8, addLevel 5 and maxLevel 10 give 13 > 10,
        // so it offers 2 levels; level 5 would give 10, which is not above, and takes the normal
        // path.
        if (_data.level + _data.def.addLevel > _data.def.maxLevel)
        {
            uint subLevel = _data.def.maxLevel - _data.level;
            string c_1 = string.Format(LangDefined.GetText("您当前的等级为{0}，只需再提升{1}级便可满级,是否购买"), _data.level, subLevel);
            UIManager.ShowAlert("DefaultConfirmAlertPanel", c_1, (object o) =>
            {
                ActivityManager.ReqJoinActivity(_data.activityId, 0, ActivityConstant.DocotorBuySuperParam, HotActivityDoctorLabMainGroup.selectGroup);
                ClassPrivateTool.SetPrivateField(group, "_lastClickTime", TimeManager.GetServerLocalDateTime());
                ClassPrivateTool.SetPrivateField(group, "_isBuySupper", true);
            });
            return;
        }
        string content = LangDefined.GetText("是否确认购买B套餐?");
        // Otherwise the request uses the first child's subId with the super-buy param; both paths
        // set _isBuySupper to true after confirmation.
        UIManager.ShowAlert("DefaultConfirmAlertPanel", content, (object o) =>
        {
            uint subId = ActivityManager.GetActivityInfo(_data.activityId).definition.childList[0].subId;
            ActivityManager.ReqJoinActivity(_data.activityId, subId, ActivityConstant.DocotorBuySuperParam, HotActivityDoctorLabMainGroup.selectGroup);

            ClassPrivateTool.SetPrivateField(group, "_lastClickTime", TimeManager.GetServerLocalDateTime());
            ClassPrivateTool.SetPrivateField(group, "_isBuySupper", true);
        });

    }

    [ReplaceFunction]
    private static void OnActivityJoinResult(ActivityDoctorLabUnlockGroup group, uint id, uint step, string type, int? param)
    {
        // After the stored hook runs, a result for this popup's own activity resets its meal param
        // to 0 through HotActivityDoctorLabData.SetMealParam. Results for other ids are ignored,
        // and so is every result when Init never set _data.
        __Hotfix_OnActivityJoinResult.Invoke(group, id, step, type, param);

        ActivityDoctorLabData _data = ClassPrivateTool.GetPrivateField(group, "_data") as ActivityDoctorLabData;
        if (_data != null && _data.activityId == id)
        {
            HotActivityDoctorLabData.SetMealParam(_data, 0);
        }
    }

    private static void OnClickClose(GameObject go)
    {
        // Rewinds the tween, then finds the owning group from the clicked object's parents and
        // runs its OnGoBackAction if one is set.
        _tweenScale.ResetToBeginning();
        ActivityDoctorLabUnlockGroup parent = go.GetComponentInParent<ActivityDoctorLabUnlockGroup>();
        if (parent.OnGoBackAction != null)
        {
            parent.OnGoBackAction();
        }
    }

    /// <summary>
    /// Only the first item of each definition's itemList is counted, and counts with the same id
    /// are summed into new objects, so the definitions stay unchanged. Example: items 101 count 5,
    /// 202 count 1 and 101 count 3 give 101 count 8 and 202 count 1 in first-seen order, then the
    /// list is sorted by item quality, highest first. Null input returns null.
    /// </summary>
    private static List<AwardInfoDefinition> MergeRepeat1(List<ActivityDoctorLabDefinition> list)
    {
        if (list == null)
            return null;

        Dictionary<uint, AwardInfoDefinition> dict = new Dictionary<uint, AwardInfoDefinition>();
        List<AwardInfoDefinition> result = new List<AwardInfoDefinition>();
        for (int i = 0; i < list.Count; ++i)
        {
            var info = list[i].itemList.list[0];
            AwardInfoDefinition oldInfo;
            if (dict.TryGetValue(info.id, out oldInfo))
            {
                oldInfo.count += info.count;
            }
            else
            {
                var newInfo = new AwardInfoDefinition();
                {
                    newInfo.id = info.id;
                    newInfo.type = info.type;
                    newInfo.count = info.count;
                }

                dict[info.id] = newInfo;
                result.Add(newInfo);
            }
        }

        //按物品品质来排序
        result.Sort((AwardInfoDefinition a, AwardInfoDefinition b) =>
        {
            ItemDefinition aDef = ItemDefined.GetInstance().GetItemDefinition(a.id);
            return ItemDefined.GetInstance().GetItemDefinition(b.id).quality - aDef.quality;
        });

        return result;
    }

    /// <summary>
    /// Same merge as MergeRepeat1, over preview items; the first occurrence of each id is copied
    /// into a new definition before counts are added, so the config award definitions referenced by
    /// the input are not modified.
    /// </summary>
    private static List<AwardPreviewItemInfo> MergeRepeat2(List<AwardPreviewItemInfo> list)
    {
        if (list == null)
            return null;

        Dictionary<uint, AwardPreviewItemInfo> dict = new Dictionary<uint, AwardPreviewItemInfo>();
        List<AwardPreviewItemInfo> result = new List<AwardPreviewItemInfo>();
        for (int i = 0; i < list.Count; ++i)
        {
            var info = list[i].def;
            AwardPreviewItemInfo oldInfo;
            if (dict.TryGetValue(info.id, out oldInfo))
            {
                oldInfo.def.count += info.count;
            }
            else
            {
                var newInfo = new AwardPreviewItemInfo();
                newInfo.def = new AwardInfoDefinition();
                newInfo.def.id = info.id;
                newInfo.def.type = info.type;
                newInfo.def.count = info.count;

                dict[info.id] = newInfo;
                result.Add(newInfo);
            }
        }

        //按物品品质来排序
        result.Sort((AwardPreviewItemInfo a, AwardPreviewItemInfo b) =>
        {
            ItemDefinition aDef = ItemDefined.GetInstance().GetItemDefinition(a.def.id);
            return ItemDefined.GetInstance().GetItemDefinition(b.def.id).quality - aDef.quality;
        });

        return result;
    }
}
