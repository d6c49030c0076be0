/*
 * Tracks wish-fountain quest progress. Init stores the quest info on BaseQuestProcess, checks that
 * para2 lists fountain types, and subscribes the instance's OnGetAwardGridCompelete to
 * TreviFountainManager. Each award event whose fountain type is listed then advances the quest by
 * the reported times.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Quest;
using Dalnoro.App.TreviFountain;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(TreviFountainsQuestProcess))]
    class HotTreviFountainsQuestProcess
    {
        [wxb.ReplaceFunction]
        public static void Init(TreviFountainsQuestProcess source, QuestInfo info)
        {
            ClassPrivateTool.SetPrivateField(source, "_info", info, typeof(BaseQuestProcess));

            byte[] arr = info.processParam.para2.ToByteArray(',');
            // A null or empty type list logs an error and returns before subscribing, so the quest
            // is never advanced.
            if (arr == null || arr.Length == 0)
            {
                Debugger.LogError(string.Format("许愿任务没有配置许愿类型！任务Id:{0}", info.Id));
                return;
            }

            Action<TreviFountainType, uint, List<TreviGroupDefinition>> action = ClassPrivateTool.GetDelegate(typeof(Action<TreviFountainType, uint, List<TreviGroupDefinition>>), "OnGetAwardGridCompelete", source.GetType(), source) as Action<TreviFountainType, uint, List<TreviGroupDefinition>>;
            TreviFountainManager.OnGetAwardGridCompelete += action;
        }


        [wxb.ReplaceFunction]
        static void OnGetAwardGridCompelete(TreviFountainsQuestProcess source, TreviFountainType type, uint times, List<TreviGroupDefinition> list)
        {
            // The fountain type is compared as a byte against the para2 list. A match adds times,
            // so step 1 with times 5 becomes 6.
            if (Contains(source.Info.processParam.para2.ToByteArray(','), (byte)type))
            {
                source.SetProcessComplete(source.Info.CurrentStep + times);
            }
        }

        static bool Contains(byte[] arr, byte t)
        {
            // Linear search for t. An empty array returns false.
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == t)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
