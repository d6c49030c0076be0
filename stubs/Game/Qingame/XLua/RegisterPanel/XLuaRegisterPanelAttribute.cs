// Stand-in for the client's XLuaRegisterPanelAttribute: a marker attribute.
using System;

namespace Qingame.XLua.RegisterPanel
{
    public class XLuaRegisterPanelAttribute : Attribute
    {
        public string name;

        public XLuaRegisterPanelAttribute(string name)
        {
            this.name = name;
        }

    }
}
