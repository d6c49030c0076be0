/*
 * Flags the coin home when stored coins reach the cap, re-checked whenever HomeworldManager
 * reports the coin store filling up or coins being collected.
 */
using Qingame;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    class HomewordCoinNotifyHandler : BaseNotifyHandle
    {
        public HomewordCoinNotifyHandler(int type) : base(type, 0)
        {
        }
        public override void Destroy()
        {
            base.Destroy();
            HomeworldManager.OnCoinFull -= OnCoinFull;
            HomeworldManager.OnGetCoin -= OnGetCoin;
        }

        public override void Reset()
        {
            base.Reset();
        }
        public override void Init()
        {
            HomeworldManager.OnCoinFull += OnCoinFull;
            HomeworldManager.OnGetCoin += OnGetCoin;
        }

        void OnCoinFull()
        {
            DispatchNotify();
        }

        void OnGetCoin()
        {
            DispatchNotify();
        }


        /// <summary>
        /// Both features must be open. After that it returns 1 when GetCoinValue is at or above
        /// GetCoinMax, so 100 against a cap of 100 already counts and 99 does not.
        /// </summary>
        public override int GetCount()
        {
            if (!User.LevelOpenVerify.IsOpen(FuncFixedId.BlissLand_Yunzhuangxia, false))
            {
                return 0;
            }

            if (!User.LevelOpenVerify.IsOpen(FuncFixedId.CoinHome, false))
            {
                return 0;
            }

            if (HomeworldManager.GetCoinValue() >= HomeworldManager.GetCoinMax())
            {
                return 1;
            }

            return 0;
        }
    }
}
