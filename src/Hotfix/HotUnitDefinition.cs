/*
 * Registers a replacement type for UnitDefinition whose only member is a constructor that does
 * nothing.
 */
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease,ReplaceType(typeof(UnitDefinition))]
    class HotUnitDefinition
    {
        public HotUnitDefinition()
        {
        }
    }
}
