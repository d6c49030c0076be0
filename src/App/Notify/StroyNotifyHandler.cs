/*
 * Flags unread story content. Finishing an adventure or reading a story for the first time calls
 * DispatchNotify, and GetCount maps StoryManager.IsRed to 1 or 0.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Story;
using Dalnoro.App.Duplicate;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Notify
{
    class StroyNotifyHandler : BaseNotifyHandle
    {

        public StroyNotifyHandler(int type) : base(type) { }

        /// <summary>
        /// Handlers are added without being removed first, so a second Init without a Destroy in
        /// between would attach each one twice and dispatch twice per event.
        /// </summary>
        public override void Init()
        {
            base.Init();
            DuplicateManager.adventureHandler.OnAdventureFinish += OnAdventureClear;
            StoryManager.OnFirstReadStoryFinsh += OnReadStoryFinsh;
        }

        public override void Destroy()
        {
            DuplicateManager.adventureHandler.OnAdventureFinish -= OnAdventureClear;
            StoryManager.OnFirstReadStoryFinsh -= OnReadStoryFinsh;
            base.Destroy();
        }


        public void OnReadStoryFinsh()
        {
            DispatchNotify();
        }

        public void OnAdventureClear(BattleResultInfo battleResultInfo)
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (StoryManager.IsRed())
            {
                return 1;
            }
            return 0;
        }

    }
}
