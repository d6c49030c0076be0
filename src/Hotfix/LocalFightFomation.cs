/*
 * Holds one FightSettingInfo that can be replaced or cleared. The info getter creates an empty one
 * on first read or after Clear, so it never returns null, while SetInfo(null) only defers that
 * creation.
 */
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public class LocalFightFomation
    {
        Dalnoro.App.Fight.FightSettingInfo _settingInfo;
        public Dalnoro.App.Fight.FightSettingInfo info
        {
            get
            {
                if (_settingInfo == null)
                {
                    _settingInfo = new App.Fight.FightSettingInfo();
                }
                return _settingInfo;
            }
        }
        public void SetInfo(App.Fight.FightSettingInfo settingInfo)
        {
            this._settingInfo = settingInfo;
        }
        public void Clear()
        {
            _settingInfo = null;
        }

    }
}
