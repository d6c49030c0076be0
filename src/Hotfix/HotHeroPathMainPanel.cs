/*
 * Adjusts the hero path main panel. After the replaced Awake runs, the Title child gets a UIPanel
 * if it lacks one and its order is updated with 4. The description button picks its help text
 * according to whether the private IsDreamMode reports dream mode.
 */
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.App.Queue;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPathMainPanel))]
	internal class HotHeroPathMainPanel
	{
		[ReplaceFunction]
		public static void Awake(HeroPathMainPanel source)
		{
            __Hotfix_Awake.Invoke(source);
            // Reuses a UIPanel already on Title and adds one only when it is absent, so at most
            // one is added here.
            UIPanel orAddComponent = ((Component)source.transform.Find("Title")).GetComponent<UIPanel>();
			if (orAddComponent == null)
			{
				orAddComponent = source.transform.Find("Title").AddComponent<UIPanel>();
			}
			UIUtil.UpdatePanelOrder(orAddComponent, 4);
		}

		[ReplaceFunction]
		private static void OnDesButtonClick(HeroPathMainPanel source, GameObject go)
		{
			if ((bool)ClassPrivateTool.CallStaticMethod(typeof(HeroPathMainPanel), "IsDreamMode"))
			{
				UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("HeroDreamPathHelp"));
			}
			else
			{
				UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("OldHeroPathHelp"));
			}
		}

        private static wxb.Hotfix __Hotfix_Awake;
    }
}
