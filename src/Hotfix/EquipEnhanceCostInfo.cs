/*
 * Holds one cost entry: a type and id fixed at construction, a count, and an initially empty int
 * list.
 */
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
	public class EquipEnhanceCostInfo
	{
		public uint id;

		public byte type;

		public long count;

		public List<int> enhanceList = new List<int>();

		public EquipEnhanceCostInfo(byte type, uint id)
		{
			this.type = type;
			this.id = id;
		}
	}
}
