/*
 * Registers a replacement for EquipDefined that declares no members.
 */
using wxb;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(EquipDefined))]
    public class HotEquipDefined
    {
    }
}
