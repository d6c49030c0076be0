/*
 * Rebuilds ServerDefined's group list in code and ignores the bytes. It clears the list, then adds
 * three groups in fixed order: default, personal and recommended. Each name is looked up through
 * LangDefined.
 */
using Dalnoro.Defined;
using Dalnoro.Enums;

using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ServerDefined))]
    [AutoInitAndRelease]
    class HotServerDefined
    {
        [ReplaceFunction]
        static void InitializeGroup(ServerDefined def, byte[] bytes)
        {
            def.groupList.Clear();
            // groupId is never set here, so this group keeps the ServerGroupDefinition default.
            ServerGroupDefinition defaultGroup = new ServerGroupDefinition();
            defaultGroup.name = LangDefined.GetText("默认大区");
            def.groupList.Add(defaultGroup);
            ServerGroupDefinition personalGroup = new ServerGroupDefinition();
            personalGroup.groupId = (int)ServerGroupType.Personal;
            personalGroup.name = LangDefined.GetText("我的大区");
            def.groupList.Add(personalGroup);
            ServerGroupDefinition recommendGroup = new ServerGroupDefinition();
            recommendGroup.groupId = (int)ServerGroupType.Recommend;
            recommendGroup.name = LangDefined.GetText("推荐大区");
            def.groupList.Add(recommendGroup);
        }
    }
}
