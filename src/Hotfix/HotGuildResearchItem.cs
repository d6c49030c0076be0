/*
 * Adjusts a guild research item. After the held Awake runs, an IconLoad component is added to the
 * private _icon texture. Init stores the level info, refreshes the UI and has IconLoad load the
 * icon from Icon/ResearchSystem. The definition comes from ResearchExtendDefined when passHotData
 * has an extend key, and from GuildResearchDefined otherwise. SetGray changes the _open toggle and
 * the icon's grey state together.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会研究Item热更工具类
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildResearchItem))]
    class HotGuildResearchItem
    {
        private static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(GuildResearchItem source)
        {
            __Hotfix_Awake.Invoke(source);
            IconLoad iconLoad = (ClassPrivateTool.GetPrivateField(source, "_icon", null) as UITexture).transform.AddComponent<IconLoad>();
        }

        [ReplaceFunction]
        public static void Init(GuildResearchItem source, GuildResearchLevelInfo levelInfo)
        {
            ClassPrivateTool.SetPrivateField(source, "_info", levelInfo, null);
            ClassPrivateTool.CallPrivateMethod(source, "RefreshUI");
            // IconLoad is looked up again, so the icon only loads if Awake has already added the
            // component; without it the icon is skipped.
            IconLoad iconLoad = (ClassPrivateTool.GetPrivateField(source, "_icon", null) as UITexture).transform.GetComponent<IconLoad>();
            if (null != iconLoad)
            {
                if (levelInfo.passHotData.ContainsKey("extend"))
                {
                    GuildResearchShowDefinition def = ResearchExtendDefined.GetInstance().GetResearchShowDef(levelInfo.pro, levelInfo.researchId);
                    if (null != def)
                    {
                        iconLoad.Init("Icon/ResearchSystem", def.icon);
                    }
                }
                else
                {
                    GuildResearchShowDefinition def = GuildResearchDefined.GetInstance().GetResearchShowDef(levelInfo.pro, levelInfo.researchId);
                    if (null != def)
                    {
                        iconLoad.Init("Icon/ResearchSystem", def.icon);
                    }
                }
            }
        }

        [ReplaceFunction]
        public static void SetGray(GuildResearchItem source, bool isSet)
        {
            Mount.ToggleButton _open = ClassPrivateTool.GetPrivateField(source, "_open", null) as Mount.ToggleButton;
            UITexture _icon = ClassPrivateTool.GetPrivateField(source, "_icon", null) as UITexture;
            // The toggle is selected exactly when the icon is not grey.
            _open.selected = !isSet;
            _icon.SetGray(isSet);
        }


    }
}
