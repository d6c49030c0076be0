// Stand-in for the client's PrefsManager: the player's local settings, kept in PlayerPrefs under "App." keys.
using UnityEngine;

namespace Dalnoro.App.Prefs
{
    public static class PrefsManager
    {
        private static bool GetFlag(string key, bool defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        private static void SetFlag(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        private static float GetFloat(string key)
        {
            return float.Parse(PlayerPrefs.GetString(key, "1"), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return GetFlag(key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            SetFlag(key, value);
        }

        public static bool GetFightFuncSkip(byte fightWayType)
        {
            return GetFlag("App.FightFuncSkip." + fightWayType, false);
        }

        public static bool GetFightFuncSkip(int fightWayType)
        {
            return GetFightFuncSkip((byte)fightWayType);
        }

        public static long GetNoAlertTime(byte alertType, uint alertId = 0)
        {
            return long.Parse(PlayerPrefs.GetString("App.NoAlertTime." + alertType + "." + alertId, "0"));
        }

        public static void SetNoAlertTime(byte alertType, uint alertId = 0)
        {
            PlayerPrefs.SetString("App.NoAlertTime." + alertType + "." + alertId, Dalnoro.App.TimeDate.TimeManager.serverLocalTimestamp.ToString());
        }

        public static bool GetFuncClick(int funcId)
        {
            return GetFlag("App.FuncClick." + funcId, false);
        }

        public static void SetFuncClick(int funcId, bool value = true)
        {
            SetFlag("App.FuncClick." + funcId, value);
        }

        public static bool GetTreviFountainAnim()
        {
            return GetFlag("App.TreviFountainAnim", true);
        }

        public static bool IsTodayNotify
        {
            get { return PlayerPrefs.GetString("App.TodayNotify", "") == Dalnoro.App.TimeDate.TimeManager.serverLocalTodayStart.ToString("yyyyMMdd"); }
            set { PlayerPrefs.SetString("App.TodayNotify", value ? Dalnoro.App.TimeDate.TimeManager.serverLocalTodayStart.ToString("yyyyMMdd") : ""); }
        }

        public static bool IsLoginTextNotify
        {
            get { return GetFlag("App.LoginTextNotify", true); }
            set { SetFlag("App.LoginTextNotify", value); }
        }

        public static bool enabledLocalPush
        {
            get { return GetFlag("App.LocalPush", true); }
            set { SetFlag("App.LocalPush", value); }
        }

        public static bool enabledGachaPerformAnim
        {
            get { return GetFlag("App.GachaPerformAnim", true); }
            set { SetFlag("App.GachaPerformAnim", value); }
        }

        public static bool allowAutoLogin
        {
            get { return GetFlag("App.AllowAutoLogin", true); }
            set { SetFlag("App.AllowAutoLogin", value); }
        }

        public static float soundEffectVolume
        {
            get { return GetFloat("App.SoundEffectVolume"); }
            set { PlayerPrefs.SetString("App.SoundEffectVolume", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        public static float musicVolume
        {
            get { return GetFloat("App.MusicVolume"); }
            set { PlayerPrefs.SetString("App.MusicVolume", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        public static float soundDialogVolume
        {
            get { return GetFloat("App.SoundDialogVolume"); }
            set { PlayerPrefs.SetString("App.SoundDialogVolume", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        public static int chatPreviewSetting
        {
            get { return PlayerPrefs.GetInt("App.ChatPreviewSetting", -1); }
            set { PlayerPrefs.SetInt("App.ChatPreviewSetting", value); }
        }
    }
}
