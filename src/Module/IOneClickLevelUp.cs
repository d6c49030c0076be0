/*
 * Contract for working out a level-up from CurLevel to TargetLevel with its Resources, then
 * confirming it.
 */
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    interface IOneClickLevelUp
    {
        uint CurLevel { get; }
        uint TargetLevel { get; }
        List<AwardInfoDefinition> Resources { get; }
        void Calculate(object data);
        bool OnClickConfirm();
    }
}
