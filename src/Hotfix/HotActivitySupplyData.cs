/*
 * Hot-patches how supply activity data is rebuilt from two server JSON objects keyed by sub id.
 * SetJsonData rebuilds the private _dataItemList from open times, reusing items matched by subId
 * and creating missing ones from child definitions. It also gathers in newOpend the items whose
 * open time changed to a point after login. SetGotJsonData writes buy counts into matching items
 * and adds any missing ones. In both methods, sub ids with no child supply definition are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Module;
using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySupplyData))]
    class HotActivitySupplyData
    {
        [ReplaceFunction]
        static void SetJsonData(ActivitySupplyData data, string json)
        {
            List<ActivitySupplyDataItem> _dataItemList = ClassPrivateTool.GetPrivateField(data, "_dataItemList") as List<ActivitySupplyDataItem>;
            // A copy of the old items is kept for reuse because the live list is cleared and
            // refilled. Items absent from the new JSON are therefore dropped.
            List<ActivitySupplyDataItem> _dataItemListCopy = new List<ActivitySupplyDataItem>(_dataItemList);
            _dataItemList.Clear();
            // newOpend is emptied on every call, so it reflects only this JSON.
            if (data.newOpend != null)
                data.newOpend.Clear();
            else
                data.newOpend = new List<ActivitySupplyDataItem>();

            Hashtable hashtable = JsonUtil.jsonDecode(json) as Hashtable;
            foreach (DictionaryEntry de in hashtable)
            {
                uint subId = Convert.ToUInt32(de.Key);
                // Each value is a timestamp, converted here to server-local time.
                DateTime openTime = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(de.Value));
                ActivitySupplyDataItem info = null;
                for (int i = 0; i < _dataItemListCopy.Count; i++)
                {
                    if (_dataItemListCopy[i].def.subId == subId)
                    {
                        info = _dataItemListCopy[i];
                        break;
                    }
                }
                if (info == null)
                {
                    ActivitySupplyDefinition def = ActivityDefined.GetInstance().GetChildActivityDefinition(data.info.definition, subId) as ActivitySupplyDefinition;
                    if (def != null)
                    {
                        info = new ActivitySupplyDataItem();
                        info.Init(def);
                    }
                }

                if (info != null)
                {
                    // An item counts as newly opened only when its open time changed and the new
                    // time is after login. For example, an item reused with an unchanged openTime
                    // is not added, even if that time is after login.
                    if (info.openTime != openTime)
                    {
                        if (openTime.ToTimestamp() > TimeManager.loginTimestamp)
                        {
                            data.newOpend.Add(info);
                        }
                        info.openTime = openTime;
                    }

                    _dataItemList.Add(info);
                }
            }
        }
        
        /// <summary>
        /// Unlike SetJsonData, this removes nothing. Items not mentioned keep their buy count, and
        /// items created here get no openTime from this method.
        /// </summary>
        [ReplaceFunction]
        static void SetGotJsonData(ActivitySupplyData data, string gotJson)
        {
            List<ActivitySupplyDataItem> _dataItemList = ClassPrivateTool.GetPrivateField(data, "_dataItemList") as List<ActivitySupplyDataItem>;
            Hashtable hashtable = JsonUtil.jsonDecode(gotJson) as Hashtable;
            foreach (DictionaryEntry de in hashtable)
            {
                uint subId = Convert.ToUInt32(de.Key);
                // The buy count goes to the first item whose subId matches.
                int buyCount = Convert.ToInt32(de.Value);
                bool flag = false;
                for (int i = 0; i < _dataItemList.Count; i++)
                {
                    if (_dataItemList[i].def.subId == subId)
                    {
                        _dataItemList[i].buyCount = buyCount;
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    ActivitySupplyDefinition def = ActivityDefined.GetInstance().GetChildActivityDefinition(data.info.definition, subId) as ActivitySupplyDefinition;
                    if (def != null)
                    {
                        ActivitySupplyDataItem info = new ActivitySupplyDataItem();
                        info.Init(def);
                        info.buyCount = buyCount;
                        _dataItemList.Add(info);
                    }
                }
            }
        }
    }
}
