using Dalnoro.Defined;
using Dalnoro.Enums;

using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ServerDefined))]
    [AutoInitAndRelease]
    class HotServerDefined
    {
        /// <summary>
        /// Ignores the bytes and always rebuilds exactly three groups in this order: default,
        /// personal, recommend.
        /// </summary>
        [ReplaceFunction]
        static void InitializeGroup(ServerDefined def, byte[] bytes)
        {
            // Clearing first keeps repeated calls from stacking duplicate groups.
            def.groupList.Clear();
            // The first group gets no groupId, so it keeps the type's default value.
            ServerGroupDefinition def1 = new ServerGroupDefinition();
            def1.name = LangDefined.GetText("默认大区");
            def.groupList.Add(def1);
            ServerGroupDefinition def2 = new ServerGroupDefinition();
            def2.groupId = (int)ServerGroupType.Personal;
            def2.name = LangDefined.GetText("我的大区");
            def.groupList.Add(def2);
            ServerGroupDefinition def3 = new ServerGroupDefinition();
            def3.groupId = (int)ServerGroupType.Recommend;
            def3.name = LangDefined.GetText("推荐大区");
            def.groupList.Add(def3);
        }
    }
}
