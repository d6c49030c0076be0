/*
 * Extends DialogPlaybackDefinition with four config columns, kept as raw strings in its
 * passHotData dictionary. ParseExtend copies only the columns present in the node. Each getter
 * parses its stored string into a uint array on every call and returns null when the key was never
 * stored. The getters therefore see data only for definitions that ParseExtend has handled.
 */
using Qingame.Utils;
using Dalnoro.App.Sound;
using Dalnoro.App.Util;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DialogPlaybackDefinition))]
	class HotDialogPlaybackDefinition
	{
		[wxb.ReplaceFunction]
		public static void ParseExtend(DialogPlaybackDefinition source, Qingame.Utils.BS2Info bS2Info, int[] node)
		{
			string value;
			// An absent column leaves no key at all rather than an empty value, so the getters can
			// tell missing columns apart by their null result.
			if (bS2Info.TryGetValue(node, "preId", out value))
			{
				source.passHotData["preId"] = value;
			}

			if (bS2Info.TryGetValue(node, "getItemType", out value))
			{
				source.passHotData["getItemType"] = value;
			}

			if (bS2Info.TryGetValue(node, "getItemId", out value))
			{
				source.passHotData["getItemId"] = value;
			}

			if (bS2Info.TryGetValue(node, "getItemCount", out value))
			{
				source.passHotData["getItemCount"] = value;
			}
		}

		/// <summary>
		/// The stored string is parsed again on each call, so a caller that needs the array often
		/// should keep the result.
		/// </summary>
		public static uint[] GetPerId(DialogPlaybackDefinition source)
		{
			string value;
			if (source.passHotData.TryGetValue("preId", out value))
			{
				return value.ToUintArray();
			}

			return null;
		}

		public static uint[] GetItemIds(DialogPlaybackDefinition source)
		{
			string value;
			if (source.passHotData.TryGetValue("getItemId", out value))
			{
				return value.ToUintArray();
			}

			return null;
		}

		public static uint[] GetItemCounts(DialogPlaybackDefinition source)
		{
			string value;
			if (source.passHotData.TryGetValue("getItemCount", out value))
			{
				return value.ToUintArray();
			}

			return null;
		}

		
		public static uint[] GetItemTypes(DialogPlaybackDefinition source)
		{
			string value;
			if (source.passHotData.TryGetValue("getItemType", out value))
			{
				return value.ToUintArray();
			}

			return null;
		}

	}
}
