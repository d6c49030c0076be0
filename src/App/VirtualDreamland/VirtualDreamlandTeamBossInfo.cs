/*
 * Holds one team boss entry sent by the server: its level, its active window, the finder's user id
 * and name, and per-monster health, which decides whether the boss is dead. Create fills a new or
 * existing instance from a protocol object, copying only the fields that are present, and replaces
 * the monster list only when one is sent. The level and boss definitions are looked up lazily and
 * fetched again whenever levelId changes.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;

namespace Dalnoro.App.VirtualDreamland
{
	public class VirtualDreamlandTeamBossInfo
	{
		public uint levelId;
		public DateTime startTime;
		public DateTime endTime;
		public bool isSelect;
		public List<VirtualDreamlandTeamMonsterInfo> monsterList = new List<VirtualDreamlandTeamMonsterInfo>();

		private LevelDefinition _levelDef;

		private VoidStateTeamBossDefinition _bossDef;

		public uint userId;
		public string name;

		/// <summary>
		/// Looked up under group 10019 and re-queried whenever the cached definition's id no longer
		/// matches levelId, so assigning a new levelId needs no manual cache reset.
		/// </summary>
		public LevelDefinition levelDef
		{
			get
			{
				if (_levelDef == null || _levelDef.id != levelId)
				{
					_levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(10019u, levelId);
				}
				return _levelDef;
			}
		}

		/// <summary>
		/// Same lazy pattern as levelDef, keyed on the boss definition's levelId.
		/// </summary>
		public VoidStateTeamBossDefinition bossDef
		{
			get
			{
				if (_bossDef == null || _bossDef.levelId != levelId)
				{
					_bossDef = VoidStateTeamBossDefined.GetInstance().GetDefinition(levelId);
				}
				return _bossDef;
			}
		}

		/// <summary>
		/// Sum of current monster hp, or 0 when no monsters have been received.
		/// </summary>
		public long hp
		{
			get
			{
				long hp = 0;
				for (int i = 0; i < monsterList.Count; i++)
				{
					hp += monsterList[i].hp;
				}
				return hp;
			}
		}

		/// <summary>
		/// With no monsters received, the maximum comes from the level's wave spawners through
		/// GetBossTotalHp; otherwise it is the sum of each monster's hpMax.
		/// </summary>
		public long hpMax
		{
			get
			{
				if (monsterList.Count == 0)
				{
					return GetBossTotalHp();
				}
				long hpMax = 0;
				for (int i = 0; i < monsterList.Count; i++)
				{
					hpMax += monsterList[i].hpMax;
				}
				return hpMax;
			}
		}

		/// <summary>
		/// An empty monster list never counts as dead, even though hp is 0 then; two monsters at 0
		/// hp do count as dead.
		/// </summary>
		public bool isDeath
		{
			get
			{
				return monsterList.Count > 0 && hp <= 0;
			}
		}

		/// <summary>
		/// Adds the computed hp of every spawner's monster across all waves of levelDef. Null
		/// waves, spawners or monster definitions and non-positive hp values are skipped, so a
		/// missing level definition yields 0.
		/// </summary>
		public long GetBossTotalHp()
		{
			LevelDefinition levelDef = this.levelDef;
			long hp = 0;
			if (levelDef != null && levelDef.waveList != null)
			{
				for (int i = 0; i < levelDef.waveList.Length; i++)
				{
					WaveDefinition waveDef = levelDef.waveList[i];
					if (waveDef.spawnerList != null)
					{
						for (int k = 0; k < waveDef.spawnerList.Length; k++)
						{
							UnitSpawnerDefinition def = waveDef.spawnerList[k];
							if (def != null && def.monsterDef != null)
							{
								long _hp = (long)UnitCalculateUtil.GetMonsterHp(def.monsterDef);
								if (_hp > 0)
								{
									hp += _hp;
								}
							}
						}
					}
				}
			}
			return hp;
		}

		/// <summary>
		/// Passing an existing bossInfo updates it in place, and keys absent from spObject leave
		/// its earlier values untouched.
		/// </summary>
		public static VirtualDreamlandTeamBossInfo Create(SpObject spObject, VirtualDreamlandTeamBossInfo bossInfo = null)
		{
			if (bossInfo == null)
			{
				bossInfo = new VirtualDreamlandTeamBossInfo();
			}
			if (spObject["LevelId"] != null)
			{
				bossInfo.levelId = spObject["LevelId"].AsUint();
			}
			if (spObject["StartTime"] != null)
			{
				bossInfo.startTime = spObject["StartTime"].AsLong().ToServerLocalDateTime();
			}
			if (spObject["EndTime"] != null)
			{
				bossInfo.endTime = spObject["EndTime"].AsLong().ToServerLocalDateTime();
			}
			if (spObject["Uid"] != null)
			{
				bossInfo.userId = spObject["Uid"].AsUint();	
			}
			if (spObject["Nickname"] != null)
			{
				bossInfo.name = spObject["Nickname"].AsString();
			}
			if (spObject["MonsterList"] != null)
			{
				// Cleared before refilling, so an update replaces the monsters instead of
				// appending to them.
				bossInfo.monsterList.Clear();
				SpObject[] objs = spObject["MonsterList"].ToSpObjectArray();
				if (objs != null)
				{
					for (int j = 0; j < objs.Length; j++)
					{
						VirtualDreamlandTeamMonsterInfo monsterInfo = VirtualDreamlandTeamMonsterInfo.CreateFromProto(objs[j]);
						bossInfo.monsterList.Add(monsterInfo);
					}
				}
			}
			return bossInfo;
		}
	}
}
