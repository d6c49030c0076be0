// Stand-in for the client's CanBeNullAttribute: a marker attribute.
using System;

namespace JetBrains.Annotations
{
    public class CanBeNullAttribute : Attribute
    {
    }
}
