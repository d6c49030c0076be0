/*
 * Hands a guild research panel's logic to a GuildResearchHotfix object. Awake runs BaseAwake and
 * attaches a HotfixItem named after that type to the child called Hotfix, and Init takes the panel
 * from that same child and calls its Init. OnEnable and OnDisable only run their base versions.
 * Init therefore needs Awake to have run and the Hotfix child to exist.
 */
using Dalnoro.App.Guild;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会研究Panel热更工具类
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildResearchPanel))]
    class HotGuildResearchPanel
    {
        [ReplaceFunction]
        static void Awake(GuildResearchPanel source)
        {
            source.CallPrivateMethod("BaseAwake");
            source.transform.Find("Hotfix").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildResearchHotfix).Name);
        }

        [ReplaceFunction]
        static void Init(GuildResearchPanel source, object obj = null, bool isResume = false)
        {
            GuildResearchHotfix panel = source.transform.Find("Hotfix").GetComponent<HotfixItem>().panel as GuildResearchHotfix;
            panel.Init();
        }


        /// <summary>
        /// 每次显示界面时刷新界面
        /// </summary>
        [ReplaceFunction]
        static void OnEnable(GuildResearchPanel source)
        {
            source.CallPrivateMethod("BaseOnEnable");
        }

        /// <summary>
        /// 每次隐藏界面时，
        /// 2.1.1版本是直接隐藏物体，不再是删掉gameobject了，故GameObject没变，该接口时不再执行
        /// 需要自己加入Eable和Disable接口
        /// </summary>
        [ReplaceFunction]
        static void OnDisable(GuildResearchPanel source)
        {
            source.CallPrivateMethod("BaseOnDisable");
        }


    }
}
