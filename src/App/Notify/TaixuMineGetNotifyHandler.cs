/*
 * Flags stored mine output that is ready to collect. Storage refreshes call DispatchNotify, and
 * GetCount returns 1 when TaiXuMirageMineManager.CanGet is true.
 */
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.App.Notify
{
    class TaixuMineGetNotifyHandler : BaseNotifyHandle
    {
        public TaixuMineGetNotifyHandler(int type) : base(type)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            TaiXuMirageMineManager.OnRefreshStorage -= OnRefreshStorage;
        }

        /// <summary>
        /// Reset, like Destroy, detaches the storage handler. Init only adds it, so it expects one
        /// of them to have run before it is called again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            TaiXuMirageMineManager.OnRefreshStorage -= OnRefreshStorage;
        }

        public override void Init()
        {
            TaiXuMirageMineManager.OnRefreshStorage += OnRefreshStorage;
        }

        void OnRefreshStorage()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (TaiXuMirageMineManager.CanGet())
                return 1;

            return 0;
        }
    }
}
