/*
 * Supplies mirrored fight formations to the formation-setting screen. Each one is found by reading
 * an id from ImmortalArrayManager.data.mirror and resolving it with GetMirrorData.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Util;
using XLua;

namespace Dalnoro.Module
{
    public class ImmortalArrayFormationAttackSetting : FormationsSettingOpenParm
    {
        public ImmortalArrayFormationAttackSetting()
        {
            // Flags this setting as a mirror setup, so the GetMirrorFormaiton override below is
            // what supplies the formation data.
            isMirror = true;
        }

        public override FightMirrorInfo GetMirrorFormaiton(int index)
        {
            // With fightWayType 115, the slot index is offset by 115 before being mapped to a
            // mirror array position.
            if (fightParam.fightWayType == 115)
            {
                int immortalIndex = ImmortalArrayUtil.GetMirrorIndex(115 + index);
                uint id = Dalnoro.App.ImmortalArrayManager.data.mirror[immortalIndex];
                return Dalnoro.App.ImmortalArrayManager.data.GetMirrorData(id);
            }
            else
            {
                // Any other fight way ignores index and always reads mirror slot 0.
                uint id = Dalnoro.App.ImmortalArrayManager.data.mirror[0];
                return Dalnoro.App.ImmortalArrayManager.data.GetMirrorData(id);
            }
        }

        public override long GetFightPower(FightSettingInfo formation)
        {
            return base.GetFightPower(formation);
        }
    }
}
