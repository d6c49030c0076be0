/*
 * Caches one player's fetched defence lineup together with the server time it was stored.
 * isEffective treats the lineup as fresh for 60 seconds, or for 10 seconds once isFight is set.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.VirtualDreamland
{
	public class VirtualDreamlandTeamDefenceInfo
	{
		public ArenaDefenceInfo info;
		public bool isFight;

		public int fightWayType
		{
			get
			{
				if (info == null)
				{
					return 0;
				}
				return info.fightWayType;
			}
		}

		public bool isEffective
		{
			get
			{
				if (info == null)
				{
					return false;
				}
				DateTime now = TimeManager.GetServerLocalDateTime();
				double max = (now - time).TotalSeconds;
				if (isFight)
				{
					return max <= 10;
				}
				else
				{
					return max <= 60;
				}
			}
		}

		public DateTime time = DateTime.MinValue;
	}
}
