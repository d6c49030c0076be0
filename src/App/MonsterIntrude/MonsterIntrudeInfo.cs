/*
 * Plain data holders: a per-player record of counters plus a list of monster entries, where each
 * entry carries a time window, a level, optional rank data and per-position HP records, and a
 * small damage row type.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.MonsterIntrude
{
	public class MonsterIntrudeInfo
	{
		public UInt32 roleId;
		public Int32 fightTimes;
		public Int32 findTimes;
		public Int32 LevelId;
		public Int64 maxDamage;
		public List<MonsterInfo> monsterInfos = new List<MonsterInfo>();
	}

	public class MonsterInfo
	{
		public Int64 startTime;
		public Int64 endTime;
		public UInt32 levelId;
		public UInt32 roleId;
		public UInt32 defId;
		public Rank.RankInfoList<Rank.RankInfo> rankInfo;
		public Boolean isEmpty;
		/// <summary>
		/// Recomputed on every read from current server time, so it becomes true without any data
		/// update once endTime has passed.
		/// </summary>
		public Boolean isEnd
		{
			get
			{
				return TimeDate.TimeManager.GetServerLocalDateTime() > TimeDate.TimeUtil.ToServerLocalDateTime(endTime);
			}
		}
		/// <summary>
		/// Ratio of summed hp to summed HpMax, with 1 for an empty list; hpMax starts at 0.01 so
		/// all-zero maxima never divide by zero, e.g. 50 of 100 gives 50/100.01 ≈ 0.4999.
		/// </summary>
		public float GetHpValue()
		{
			if (hps.Count == 0)
				return 1;
			float hpMax = 0.01f;
			float hp = 0f;
			for (Int32 i = 0; i < hps.Count; i++)
			{
				hpMax += hps[i].HpMax;
				hp += hps[i].hp;
			}
			return hp / hpMax;
		}
		public List<MonsterHp> hps = new List<MonsterHp>();
	}

	public class MonsterHp
	{
		public Int32 Pos;
		public Int64 id;
		public Int64 hp;
		public Int64 HpMax;
	}

	public class MonsterIntrudeRankInfo
	{
		public UInt32 roleId;
		public Int64 damage;
	}
}
