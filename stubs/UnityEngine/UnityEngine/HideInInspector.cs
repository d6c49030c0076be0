// Stand-in for UnityEngine.HideInInspector: marks a field the inspector does not show.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
