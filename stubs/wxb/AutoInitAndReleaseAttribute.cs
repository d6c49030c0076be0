// Stand-in for wxb's AutoInitAndRelease attribute: the class's static Init runs when the hot-fix loads, Release when it unloads.
using System;

namespace wxb
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AutoInitAndReleaseAttribute : Attribute
    {
    }
}
