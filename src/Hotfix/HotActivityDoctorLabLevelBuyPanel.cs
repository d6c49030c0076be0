/*
 * Handles the level-buy panel's setup, refresh, server replies and limited-time purchase clicks,
 * reaching the panel's private fields through ClassPrivateTool reflection helpers.
 * RrefreshLevelBuyShow builds the description, level and cost labels from _addLevel and the
 * activity data. The cost text turns red when the player owns too few cost items.
 * OnClickBuyLimitTime checks that the activity is open and not at max level, asks for
 * confirmation, and sends a join request with the limited-buy param and the currently selected
 * group. OnActionJoinReslute reacts to the server's reply by either opening the level-up panel or
 * starting a payment.
 */
using Qingame.Utils;
using System;
using System.Reflection;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(global::Dalnoro.Module.ActivityDoctorLabLevelBuyPanel))]
    class HotActivityDoctorLabLevelBuyPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RrefreshLevelBuyShow;

        [ReplaceFunction]
        static new void Awake(global::Dalnoro.Module.ActivityDoctorLabLevelBuyPanel source)
        {
            // Fills the private _prefabMount from the component on the same object before the
            // scroll view is set up.
            ClassPrivateTool.SetPrivateField(source, "_prefabMount", source.GetComponent<PrefabMount>());
            GameObject _awardItemPrefab = ClassPrivateTool.GetPrivateField(source, "_awardItemPrefab") as GameObject;
            AwardPreviewList _awardSv = ClassPrivateTool.GetPrivateField(source, "_awardSv") as AwardPreviewList;
            // Horizontal layout with 110 by 110 cells; the level-up panel uses the same arguments
            // except true for the last one.
            _awardSv.ConfigScrollView(_awardItemPrefab, ArrangeDirection.Horizontal, 110f, 110f, 0f, 7, false);
        }

        [ReplaceFunction]
        static new void RrefreshLevelBuyShow(global::Dalnoro.Module.ActivityDoctorLabLevelBuyPanel source)
        {
            // {0} is the target level and {1} is the number of entries in the award preview list.
            string desLabelStr = LangDefined.GetText("升至 {0} 级,可立即解锁 {1} 个奖励");
            uint val = (uint)ClassPrivateTool.GetPrivateField(source, "_addLevel");// 增加的等级数
            UILabel _desLabel = ClassPrivateTool.GetPrivateField(source, "_desLabel") as UILabel;
            UILabel _normalLevelLabel = ClassPrivateTool.GetPrivateField(source, "_normalLevelLabel") as UILabel;
            UILabel _supNorLevelLabel = ClassPrivateTool.GetPrivateField(source, "_supNorLevelLabel") as UILabel;
            UILabel _normalTitle = ClassPrivateTool.GetPrivateField(source, "_normalTitle") as UILabel;
            UILabel _supNorTitle = ClassPrivateTool.GetPrivateField(source, "_supNorTitle") as UILabel;
            UILabel _normalCostLabel = ClassPrivateTool.GetPrivateField(source, "_normalCostLabel") as UILabel;
            UILabel _supNorCostLabel = ClassPrivateTool.GetPrivateField(source, "_supNorCostLabel") as UILabel;
            UILabel _supLimTitle = ClassPrivateTool.GetPrivateField(source, "_supLimTitle") as UILabel;

            AwardPreviewList _awardSv = ClassPrivateTool.GetPrivateField(source, "_awardSv") as AwardPreviewList;
            ActivityDoctorLabData _data = ClassPrivateTool.GetPrivateField(source, "_data") as ActivityDoctorLabData;
            // For example, _addLevel 3 at level 5 shows level 8.
            _desLabel.text = string.Format(desLabelStr, val + _data.level, _awardSv.datasList.Count);

            _normalLevelLabel.text = _supNorLevelLabel.text = val.ToString();
            string desLabelStr1 = string.Format(LangDefined.GetText("购买 {0} 级升至 {1} 级"), val, val + _data.level);
            _normalTitle.text = _supNorTitle.text = desLabelStr1;
            // The player must hold the per-level cost times the added levels; for example, a count
            // of 10 with 3 levels needs 30, or the amount is shown in red.
            if (ItemManager.GetItemCount(_data.def.levelCost.id) >= _data.def.levelCost.count * val)
            {
                _normalCostLabel.text = _supNorCostLabel.text = string.Concat(_data.def.levelCost.count * val);
            }
            else
            {
                _normalCostLabel.text = _supNorCostLabel.text = TextColorUtil.GetRed(string.Concat(_data.def.levelCost.count * val));
            }

            // Capped at maxLevel; for example, level 18 with addLevel 5 and max 20 gives 20, so
            // the title reads 2 levels up to 20.
            uint upLevel = _data.level + _data.def.addLevel;
            upLevel = upLevel < _data.def.maxLevel ? upLevel : _data.def.maxLevel;
            _supLimTitle.text = string.Format(LangDefined.GetText("购买{0}级升至{1}级"), TextColorUtil.GetBlack(" " + (upLevel - _data.level).ToString() + " "),
                TextColorUtil.GetBlack(" " + (upLevel).ToString() + " "));
        }

        [ReplaceFunction]
        static new void OnActionJoinReslute(global::Dalnoro.Module.ActivityDoctorLabLevelBuyPanel source, uint id, uint step, string type, int? param)
        {//点击按钮后，服务器返回用户判断或逻辑执行。都是在这里进行
            ActivityDoctorLabData _data = ClassPrivateTool.GetPrivateField(source, "_data") as ActivityDoctorLabData;
            uint _curLevel = (uint)ClassPrivateTool.GetPrivateField(source, "_curLevel");
            // Replies for other activities are ignored.
            if (id == _data.activityId)
            {
                if (param.Value == ActivityConstant.DocotorBuyLevelParam)
                {
                    // _curLevel is passed as the earlier level and _data.level as the new one. At
                    // max level this branch does nothing.
                    if (_curLevel < _data.def.maxLevel)
                    {
                        ClassPrivateTool.CallPrivateMethod(source, "OnClose", source.gameObject);
                        UIManager.ShowModule("ActivityDoctorLabLevelUpPanel", (object)new object[] { _curLevel, _data.level, false, _data });
                        return;
                    }
                }
                else
                {
                    // Any other param for this activity starts a payment for the limited-cost id.
                    ChannelManager.PaySend(_data.def.limitCost.id);
                }
            }
        }

        [ReplaceFunction]
        static new void OnClickBuyLimitTime(global::Dalnoro.Module.ActivityDoctorLabLevelBuyPanel source, GameObject go)
        {
            ActivityDoctorLabData _data = ClassPrivateTool.GetPrivateField(source, "_data") as ActivityDoctorLabData;

            // Checks run in order: activity open, then not already at max level; each failing
            // check shows a one-second tip and stops.
            if (ActivityManager.GetActivityOpenState(_data.activityId) != ActivityOpenState.ACTIVITY_OPEN)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不在活动开启时间"), 1f);
                return;
            }
            if (_data.level == _data.def.maxLevel)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已满级,不需要再购买"), 1f);
                return;
            }
            DateTime _lastClickTime = (DateTime)ClassPrivateTool.GetPrivateField(source, "_lastClickTime");
            // For example, level 18 plus addLevel 5 exceeds max 20, so the alert says only 2 more
            // levels are needed. Both branches send the same request.
            if ((_data.level + _data.def.addLevel) > _data.def.maxLevel)
            {
                uint addLevel = _data.def.maxLevel - _data.level;
                string alertStr = string.Format(LangDefined.GetText("您当前的等级为{0}，只需再提升{1}级便可满级,是否购买"), _data.level, addLevel);
                UIManager.ShowAlert("DefaultConfirmAlertPanel", alertStr, delegate (object o) {
                    // The first child's subId is looked up when the player confirms, not when the
                    // alert opens.
                    uint subId = ActivityManager.GetActivityInfo(_data.activityId).definition.childList[0].subId;
                    ActivityManager.ReqJoinActivity(_data.activityId, subId, ActivityConstant.DocotorBuyLimitParam
                        , HotActivityDoctorLabMainGroup.selectGroup, false );
                    // The click time is recorded only after confirmation, together with the
                    // request.
                    ClassPrivateTool.SetPrivateField(source, "_lastClickTime", TimeManager.GetServerLocalDateTime());
                });
            }
            else
            {
                // When the full addLevel fits under the cap, only a generic confirmation is shown.
                string alertStr = string.Format(LangDefined.GetText("是否确认购买限时特购"));
                UIManager.ShowAlert("DefaultConfirmAlertPanel", alertStr, delegate (object o) {
                    uint subId = ActivityManager.GetActivityInfo(_data.activityId).definition.childList[0].subId;
                    ActivityManager.ReqJoinActivity(_data.activityId, subId, ActivityConstant.DocotorBuyLimitParam
                        , HotActivityDoctorLabMainGroup.selectGroup, false);
                    ClassPrivateTool.SetPrivateField(source, "_lastClickTime", TimeManager.GetServerLocalDateTime());
                });
            }
        }
    }
}
