/*
 * Adds one to the quest step for each finished hero path battle reported by
 * HeroPathManager.OnFinish, except results whose wayType marks the Dream path. The
 * SetProcessComplete override ignores every update while GuildQuestManager reports a guild quest
 * as not shown.
 */
using Dalnoro.App.Duplicate;
using UnityEngine;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 爬塔
    /// </summary>
    public class HeroPathChallengeQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            HeroPathManager.OnFinish += OnFinish;
        }

        public override void Destroy()
        {
            base.Destroy();
            HeroPathManager.OnFinish -= OnFinish;
        }

        public override void SetProcessComplete(long process)
        {
            if (GuildQuestManager.IsGuildQuest(Info) &&
                GuildQuestManager.IsGuildQuestShow(Info) == false)
            {
                return;
            }
            base.SetProcessComplete(process);
        }
        private void OnFinish(BattleResultInfo result)
        {
            // Any exception while reading the result is swallowed, and the battle then still
            // counts as progress.
            try
            {
                if (result != null)
                {
                    string wayType = string.Empty;
                    if (result.passHotData.TryGetValue("wayType", out wayType))
                    {
                        // wayType is compared with the decimal text of the Dream enum value.
                        if (wayType == ((uint)HeroPathDefine.EPath.Dream).ToString())
                        {
                            Debug.LogWarning("HeroPathChallengeQuestProcess:HeroPathDream");
                            return;
                        }
                    }
                }
            }
            catch
            {
            }
            SetProcessComplete(Info.CurrentStep + 1);
        }
    }
}
