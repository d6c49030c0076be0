/*
 * Tracks gacha quest progress from two sources: the process's own lottery results, and joining
 * gacha activities. Init stores the quest info on BaseQuestProcess, checks that para2 lists gacha
 * types, subscribes the instance's OnLotteryHeroComplete and adds the process to the static _list.
 * The first process added subscribes the shared OnJoinActivityEvent, and Destroy unsubscribes it
 * once the list empties, so one handler serves every live process.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Gacha;
using Dalnoro.App.Quest;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(GachaQuestProcess))]
    class HotGachaQuestProcess
    {
        static wxb.Hotfix __Hotfix_Destroy;

        [wxb.ReplaceFunction]
        public static void Init(GachaQuestProcess source, QuestInfo info)
        {
            ClassPrivateTool.SetPrivateField(source, "_info", info, typeof(BaseQuestProcess));

            // An empty type list logs an error and returns before any subscription, so this
            // process is never advanced.
            if (info.processParam.para2.ToByteArray(',').Length == 0)
            {
                Debugger.LogError(string.Format("抽奖任务没有配置抽奖类型！任务Id:{0}", info.Id));
                return;
            }

            // GetDelegate binds the OnLotteryHeroComplete method of this instance by name.
            GachaManager.OnLotteryHeroComplete += ClassPrivateTool.GetDelegate(typeof(Action<byte, int, List<GachaResultItemInfo>>), "OnLotteryHeroComplete", source.GetType(), source) as Action<byte, int, List<GachaResultItemInfo>>;
            // Only the first registration adds the shared handler, so each join event reaches the
            // list once.
            if(_list.Count == 0)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
                ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            }
            _list.Add(source);
        }

        static List<GachaQuestProcess> _list = new List<GachaQuestProcess>();

        public static void OnJoinActivityEvent(uint activityId, uint subId, string type,int? param)
        {
            // Only gacha joins with a count are counted.
            if (type == "gacha" && param != null)
            {
                ActivityDefinition def = ActivityDefined.GetInstance().GetActivityDefinition(activityId);
                if(def != null && def.childList.Count > 0)
                {
                    ActivityGachaDefinition child = def.childList[0] as ActivityGachaDefinition;
                    if (child != null)
                    {
                        string typeStr = string.Empty;
                        // The gacha type is the child definition's passHotData type key. If it is
                        // missing or not a byte, TryParse fails and no quest advances.
                        child.passHotData.TryGetValue("type",out typeStr);
                        byte gachaType = 0;
                        if (byte.TryParse(typeStr, out gachaType))
                        {
                            for (int i = 0; i < _list.Count; i++)
                            {
                                QuestInfo questInfo = _list[i].Info;
                                if (Contains(questInfo.processParam.para2.ToByteArray(','), gachaType))
                                {
                                    // Each listed process whose para2 holds this type advances by
                                    // param, so step 4 with param 10 becomes 14.
                                    _list[i].SetProcessComplete((uint)(questInfo.CurrentStep + param.Value));
                                }
                            }
                        }
                    }
                }
            }
            
        }

        [wxb.ReplaceFunction]
        static void OnLotteryHeroComplete(GachaQuestProcess source, byte type, int times, List<GachaResultItemInfo> getList)
        {
            if (Contains(source.Info.processParam.para2.ToByteArray(','), type))
            {
                // Adds all draws of the lottery at once when their type is listed in para2.
                source.SetProcessComplete((uint)(source.Info.CurrentStep + times));
            }
        }

        static bool Contains(byte[] arr,byte t)
        {
            for(int i = 0; i < arr.Length;i++)
            {
                if(arr[i] == t)
                {
                    return true;
                }
            }
            return false;
        }

        [wxb.ReplaceFunction]
        static void Destroy(GachaQuestProcess source)
        {
            __Hotfix_Destroy.Invoke(source);

            // Removing the last process drops the shared join handler.
            _list.Remove(source);
            if(_list.Count == 0)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            }
        }

    }
}
