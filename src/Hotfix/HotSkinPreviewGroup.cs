/*
 * Replaces SkinPreviewGroup.OnPayClick so that each click resets the private _lastPayTime to
 * DateTime.MinValue before the replaced handler runs.
 */
using Qingame.Utils;
using System;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Module.SkinPreviewGroup))]
	internal class HotSkinPreviewGroup
	{
		private static wxb.Hotfix __Hotfix_OnPayClick;
		[ReplaceFunction]
		public static void OnPayClick(Dalnoro.Module.SkinPreviewGroup source, GameObject go)
		{
			//属于流程的问题，没有走到去执行PayInstance.Instance.OpenWindow();的前一步，所以不能更该源代码里的定义
			ClassPrivateTool.SetPrivateField(source, "_lastPayTime", DateTime.MinValue, null);
			__Hotfix_OnPayClick.Invoke(source,go);
		}
	}
}
