/*
 * Flags remaining move points in the Taixu mirage fight. Info init, fight finish, moves and shop
 * purchases call DispatchNotify, and GetCount returns 1 while the fight function is open and
 * movePonit is positive.
 */
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    class TaixuMirageFightChanceNotifyHandler : BaseNotifyHandle
    {
        public TaixuMirageFightChanceNotifyHandler(int type) : base(type) { }

        public override void Reset()
        {
            base.Reset();
        }


        public override void Destroy()
        {
            base.Destroy();
            TaixuMirageManager.OnInfoInitBack -= OnFightChanceChange;
            TaixuMirageManager.OnFightFinish -= OnFightChanceChange;
            TaixuMirageManager.OnFightMove -= OnFightChanceChange2;
            TaixuMirageManager.OnFightShopBuy -= OnFightChanceChange;


        }




        public override int GetCount()
        {
            if (!LevelOpenVerify.IsOpen(FuncFixedId.TAIXU_MIRAGE_FIGHT))
                return 0;
            if (TaixuMirageManager.movePonit > 0)
                return 1;
            return 0;
        }

        /// <summary>
        /// Init adds without removing first, and Reset keeps the subscriptions, so only Destroy
        /// detaches them. Calling Init again before Destroy would attach each handler a second
        /// time.
        /// </summary>
        public override void Init()
        {
            base.Init();
            TaixuMirageManager.OnInfoInitBack += OnFightChanceChange;
            TaixuMirageManager.OnFightFinish += OnFightChanceChange;
            TaixuMirageManager.OnFightMove += OnFightChanceChange2;
            TaixuMirageManager.OnFightShopBuy += OnFightChanceChange;
        }

        public void OnFightChanceChange()
        {
            DispatchNotify();
        }

        /// <summary>
        /// OnFightMove passes an argument, so it needs this separate signature; the argument itself
        /// is ignored.
        /// </summary>
        public void OnFightChanceChange2(object obj)
        {
            DispatchNotify();
        }
    }
}
