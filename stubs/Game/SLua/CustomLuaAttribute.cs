// Stand-in for the client's CustomLuaAttribute: a marker attribute.
using System;

namespace SLua
{
    public class CustomLuaAttribute : Attribute
    {
    }
}
