/*
 * Replaces DialogPanelItem.RefreshActiveState with one fixed layout, whatever frameType is passed.
 * The first background and the name label are shown, and the second and third backgrounds and the
 * opening group are hidden. Each part is read from a private field by name.
 */
using UnityEngine;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DialogPanelItem))]
	public static class HotDialogPanelItem
	{
		[wxb.ReplaceFunction]
		static void RefreshActiveState(DialogPanelItem item ,uint frameType)
		{
			var _bg1 = item.GetPrivateField("_bg1") as GameObject;
			var _bg2 = item.GetPrivateField("_bg2") as GameObject;
			var _bg3 = item.GetPrivateField("_bg3") as GameObject;
			var _nameText = item.GetPrivateField("_nameText") as UILabel;
			var _openingGroup = item.GetPrivateField("_openingGroup") as GameObject;

			_bg1.SetActive(true);
			_bg2.SetActive(false);
			_bg3.SetActive(false);
			_nameText.gameObject.SetActive(true);
			_openingGroup.SetActive(false);
			
		}
	}
}
