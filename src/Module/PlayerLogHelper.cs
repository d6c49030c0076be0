/*
 * Formats player log values as display text by log type and orders log show settings by their
 * selected index.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.PlayerLog;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
	public static class PlayerLogHelper
	{
		private static PlayerLogData _sortData;

		public static string GetDes (long value, uint type)
		{
			// Type 4 values are arena grades shown as rank names; every other type is shown as the
			// plain number.
			if (type == 4u)
			{
				return GetArenaRankName(value);
			}
			else
			{
				return value.ToString();
			}
		}

		private static string GetArenaRankName(long value)
		{
			// The long is cut to a byte before the enum cast, so only the low 8 bits count; e.g.
			// 257 looks up the grade for 1. An unknown grade falls back to localized text.
			var def = ArenaSeasonPrizeDefined.GetInstance().GetArenaDefByGrade((ArenaGrade)(byte)value);
			if (def != null)
			{
				return def.discribe;
			}

			return LangDefined.GetText("无");
		}
		/// <summary>
		/// Entries with seletedIndex -1 sort after all others. Equal indices
		/// compare as 0.
		/// </summary>
		public static int SortShowSetting(PlayerLogShowSetting x, PlayerLogShowSetting y)
		{
			if (x.seletedIndex == -1 && y.seletedIndex != -1)
			{
				return 1;
			}

			if (x.seletedIndex != -1 && y.seletedIndex == -1)
			{
				return -1;
			}
			
			if (x.seletedIndex < y.seletedIndex)
			{
				return -1;
			}

			if (x.seletedIndex == y.seletedIndex)
			{
				return 0;
			}

			return 1;
		}
	}
}
