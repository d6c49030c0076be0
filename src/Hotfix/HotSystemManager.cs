/*
 * Init swaps SystemManager.On_LongTap for the method here, but only when running on
 * RuntimePlatform.WindowsPlayer. On a long tap, it raycasts from the UI camera through the mouse
 * position. For each hit, it walks the collider's parent MonoBehaviours to find one derived from
 * BaseActivityPanel or BasePanel. It then shows the collected object names, joined by commas, as a
 * floating tip.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using Qingame.Utils;
using UnityEngine;
using wxb;
using Dalnoro.App.Misc;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.App.Misc.SystemManager))]
	public class HotSystemManager
	{
		private static void Init()
        {
            //WP的功能，在官包中已支持。
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
				wxb.hotMgr.ReplaceFunc(typeof(Dalnoro.App.Misc.SystemManager), "On_LongTap", typeof(HotSystemManager).GetMethod("On_LongTap",BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static));
            }
		}
		private static void On_LongTap(Dalnoro.App.Misc.SystemManager manager)
		{
			RaycastHit[] hits = Physics.RaycastAll(UIManager.uiCamera.cachedCamera.ScreenPointToRay(Input.mousePosition));
			//对redhit 进行数据分析，并显示相应的界面
			List<string> lst = new List<string>();
			if (hits != null && hits.Length != 0)
			{
				for (int i = 0; i < hits.Length; i++)
				{
					MonoBehaviour[] monos = hits[i].collider.GetComponentsInParent<MonoBehaviour>();
					if (monos != null && monos.Length != 0)
					{
						for (int x = 0; x < monos.Length; x++)
						{
							MonoBehaviour source = monos[x];
							Type t = source.GetType();
							if (source != null)
							{
								if (t.IsSubclassOf(typeof(BaseActivityPanel)) || t.IsSubclassOf(typeof(BasePanel)))
								{
									// For each hit, the inner loop stops at the first panel whose
									// name is not yet listed, so one hit adds at most one name and
									// duplicates are skipped. Example: a hit under PanelA inside
									// PanelB adds PanelA, but if PanelA is already listed, PanelB
									// is tried next.
									if (lst.IndexOf(source.name) == -1)
									{
										lst.Add(source.name);
										break;
									}
								}
							}
						}
					}
				}
                if (lst.Count > 0)
                {
                    UIManager.ShowFloatTips(lst.Join(","), 1);
                }
			}
		}
	}
}
