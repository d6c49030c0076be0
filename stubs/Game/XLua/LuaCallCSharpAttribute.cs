// Stand-in for the client's LuaCallCSharpAttribute: a marker attribute.
using System;

namespace XLua
{
    public class LuaCallCSharpAttribute : Attribute
    {
    }
}
