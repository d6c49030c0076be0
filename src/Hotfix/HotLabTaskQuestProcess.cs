/*
 * After the original Init runs, binds the instance's OnSpeedEvent to LabManager.OnSpeedEvent,
 * removing it before adding so a repeated Init keeps a single subscription. Each speed event for a
 * lab item whose rarity is listed in para2 advances the quest by one, under the same team rule as
 * the other quest processes.
 */
using System;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Lab;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(LabTaskQuestProcess))]
    class HotLabTaskQuestProcess
    {
        static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(LabTaskQuestProcess source, QuestInfo info)
        {
            __Hotfix_Init.Invoke(source, info);
            if (info.processParam.para2.ToByteArray(',') != null)
            {
                Action<uint, LabItemInfo> action = ClassPrivateTool.GetDelegate(typeof(Action<uint, LabItemInfo>), "OnSpeedEvent", typeof(LabTaskQuestProcess), source) as Action<uint, LabItemInfo>;
                LabManager.OnSpeedEvent -= action;
                LabManager.OnSpeedEvent += action;
            }
        }


        [ReplaceFunction]
        static void OnSpeedEvent(LabTaskQuestProcess source, uint arg1, LabItemInfo info)
        {
            byte[] arr = source.Info.processParam.para2.ToByteArray(',');
            // A null item, definition or type list adds nothing.
            if (info != null && info.definition != null && arr !=null && Contanis(arr,info.definition.rarity))
            {
                bool isTeamQuest = FriendTeamQuestManager.IsTeamQuest(source.Info);
                bool hasTeam = FriendTeamManager.HasTeam();

                if ((isTeamQuest && hasTeam) || !isTeamQuest)
                {
                    source.SetProcessComplete(source.Info.CurrentStep + 1);
                }
            }
        }

        static bool Contanis(byte[] arr,uint target)
        {
            if (arr != null)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    // The byte is widened to uint, so a rarity above 255 never matches.
                    if (arr[i] == target)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
