/*
 * Parses the "attr" sub-table of a hero's extended data into a DoubleTable of doubles keyed by
 * attribute name. It stores that table under "data" in emptyHotObject, which the opponent fight
 * power calculation reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Faeries;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Unit;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPathHeroInfo))]
	internal class HotHeroPathHeroInfo
	{
		[ReplaceFunction]
		private static void ParseExtendHashTable(HeroPathHeroInfo info, Hashtable table, string commandId = null)
		{
			// Any failure is swallowed, such as a non-numeric value or an "attr" entry that is not
			// a Hashtable; because the table is stored only after the loop, emptyHotObject is then
			// left unchanged.
			try
			{
				if (table["attr"] != null)
				{
					Hashtable hashtable = table["attr"] as Hashtable;
					DoubleTable doubleTable = new DoubleTable();
					foreach (DictionaryEntry item in hashtable)
					{
						double attrValue = Convert.ToDouble(item.Value);
						doubleTable.AddValue(item.Key.ToString(), attrValue);
					}
					if (info.emptyHotObject == null)
					{
						info.emptyHotObject = new Dictionary<string, object>();
					}
					info.emptyHotObject["data"] = doubleTable;
				}
			}
			catch
			{
			}
		}
	}
}
