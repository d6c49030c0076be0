// Stand-in for UnityEngine.HideInInspector: marks a field the inspector does not show.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class HideInInspector : Attribute
    {
    }
}
