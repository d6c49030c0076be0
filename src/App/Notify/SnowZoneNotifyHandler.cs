/*
 * Shows a one-time prompt for the snow zone. GetCount returns 1 while the function is open and
 * either the snow-zone open click has not been recorded, or the top level has reached the required
 * level and the second click has not. Click records and SnowZoneManager init responses call
 * DispatchNotify.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Qingame;
using Dalnoro.App.SnowZone;
using Dalnoro.App.User;
namespace Dalnoro.App.Notify
{
    public class SnowZoneNotifyHandler : BaseNotifyHandle
    {

        public SnowZoneNotifyHandler(int type) : base(type)
        {

        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= OnSetCLickOnceType;
            SnowZoneManager.OnInitBack -= OnInitBack;
        }

        public override void Init()
        {
            base.Init();
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= OnSetCLickOnceType;
            SnowZoneManager.OnInitBack -= OnInitBack;
            HotfixPlayerPrefsUtil.OnSetCLickOnceType += OnSetCLickOnceType;
            SnowZoneManager.OnInitBack += OnInitBack;
        }

        private void OnInitBack()
        {
            DispatchNotify();
        }

        /// <summary>
        /// Only the two click keys read by GetCount cause a dispatch; every other click type is
        /// ignored.
        /// </summary>
        private void OnSetCLickOnceType(string type)
        {
            if (type == "App.SnowZoneOpen" || type == "App.SandGreenOpen")
            {
                DispatchNotify();
            }
        }


        public override int GetCount()
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.SNOW_ZONE))
            {
                if (!HotfixPlayerPrefsUtil.GetCLickOnceType("App.SnowZoneOpen"))
                    return 1;
                // For example, with szOpenNeedLevel at 10, a topLevelId of 10 passes and 9 does
                // not.
                if (SnowZoneManager.topLevelId >= HotProjectDefined.szOpenNeedLevel && !HotfixPlayerPrefsUtil.GetCLickOnceType("App.SandGreenOpen"))
                    return 1;

            }
            return 0;
        }

    }
}
