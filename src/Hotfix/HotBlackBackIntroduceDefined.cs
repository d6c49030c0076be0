/*
 * Replaces this table's loader with a no-op. The lookup serves one shared definition, built on
 * first request, that holds a single sequence with resId 1, whatever id is asked for.
 */
using System.Collections.Generic;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(BlackBackIntroduceDefined))]
    [AutoInitAndRelease]
    class HotBlackBackIntroduceDefined
    {
        static BlackBackIntroduceDefinition _def;

        [ReplaceFunction]
        static void Initialize(BlackBackIntroduceDefined def, byte[] bytes)
        {

        }

        [ReplaceFunction]
        public static BlackBackIntroduceDefinition GetDefinition(BlackBackIntroduceDefined def, uint id)
        {
            // The definition is built once and cached in _def. Every later call, for any id,
            // returns the same instance, so any change a caller makes is seen by all callers.
            if (_def == null)
            {
                _def = new BlackBackIntroduceDefinition();
                _def.sequenceList = new List<IntroduceSequenceDefinition>();
                IntroduceSequenceDefinition sDef = new IntroduceSequenceDefinition();
                sDef.resId = 1;
                _def.sequenceList.Add(sDef);
            }

            return _def;
        }
    }
}
