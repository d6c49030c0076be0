/*
 * Flags alchemy results that are ready to claim. Four alchemy events, from info init to the next
 * alchemy finishing, share one handler that calls DispatchNotify, and GetCount returns 1 when at
 * least one alchemy award can be claimed.
 */
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.App.Notify
{
    class TaixuMirageAlchemyNotifyHandler : BaseNotifyHandle
    {
        public TaixuMirageAlchemyNotifyHandler(int type) : base(type) { }

        /// <summary>
        /// Reset leaves the alchemy subscriptions in place; only Destroy detaches them.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
        }


        public override void Destroy()
        {
            base.Destroy();
            TaixuMirageManager.OnInfoInitBack -= OnAlchemyStateChange;
            TaixuMirageManager.OnGetAlchemyAward -= OnAlchemyStateChange;
            TaixuMirageManager.OnUseAlchemy -= OnAlchemyStateChange;
            TaixuMirageManager.OnNextAlchemyFinsh -= OnAlchemyStateChange;


        }




        public override int GetCount()
        {
            if (TaixuMirageManager.GetCanGetAlchemyCount() > 0)
                return 1;
            return 0;
        }

        public override void Init()
        {
            base.Init();
            TaixuMirageManager.OnInfoInitBack -= OnAlchemyStateChange;
            TaixuMirageManager.OnGetAlchemyAward -= OnAlchemyStateChange;
            TaixuMirageManager.OnUseAlchemy -= OnAlchemyStateChange;
            TaixuMirageManager.OnNextAlchemyFinsh -= OnAlchemyStateChange;

            // Dispatches once right away, so the count reflects current data before any event
            // arrives, then subscribes. The removals above keep repeated Init calls from stacking
            // handlers.
            OnAlchemyStateChange();
            TaixuMirageManager.OnInfoInitBack += OnAlchemyStateChange;
            TaixuMirageManager.OnGetAlchemyAward += OnAlchemyStateChange;
            TaixuMirageManager.OnUseAlchemy += OnAlchemyStateChange;
            TaixuMirageManager.OnNextAlchemyFinsh += OnAlchemyStateChange;
        }

        public void OnAlchemyStateChange()
        {
            DispatchNotify();
        }
    }
}
