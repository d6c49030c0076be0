/*
 * Holds one boss monster's position, id, and current and maximum hp, read from a protocol object.
 * Fields missing from the message stay 0, and VirtualDreamlandTeamBossInfo sums these values into
 * the boss's hp.
 */
using Qingame.Sproto;

namespace Dalnoro.App.VirtualDreamland
{
	public class VirtualDreamlandTeamMonsterInfo
	{
		public int pos;
		public uint id;
		public long hp;
		public long hpMax;

		public static VirtualDreamlandTeamMonsterInfo CreateFromProto(SpObject spObject)
		{
			VirtualDreamlandTeamMonsterInfo info = new VirtualDreamlandTeamMonsterInfo();
			if (spObject["Pos"] != null)
			{
				info.pos = spObject["Pos"].AsInt();
			}
			if (spObject["Id"] != null)
			{
				info.id = spObject["Id"].AsUint();
			}
			if (spObject["Hp"] != null)
			{
				info.hp = spObject["Hp"].AsLong();
			}
			if (spObject["HpMax"] != null)
			{
				info.hpMax = spObject["HpMax"].AsLong();
			}
			return info;
		}
	}
}
