/*
 * Wraps DropDefined.GetDropDefinitionList with a cache that puts the drop list of a base id in
 * front. On a cache miss, __Hotfix_GetDropDefinitionList supplies the list. If its first entry
 * names a non-zero baseId, the base list is fetched through the public GetDropDefinitionList,
 * inserted at the front, and the merged list is cached. Initialize clears the cache before
 * reloading.
 */
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Item;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Defined.DropDefined))]
	public static class HotDropDefined
	{
		static wxb.Hotfix __Hotfix_GetDropDefinitionList;
		static wxb.Hotfix __Hotfix_Initialize;

		static Dictionary<uint, List<Dalnoro.Defined.DropDefinition>> dic = new Dictionary<uint, List<Dalnoro.Defined.DropDefinition>>();

		[wxb.ReplaceFunction]
		public static System.Collections.Generic.List<Dalnoro.Defined.DropDefinition> GetDropDefinitionList(Dalnoro.Defined.DropDefined source, uint id)
		{
			List<Dalnoro.Defined.DropDefinition> definitionList;
			if (dic.TryGetValue(id, out definitionList))
			{
				return definitionList;
			}
			object result = __Hotfix_GetDropDefinitionList.Invoke(source, id);
			if (result != null)
			{
				definitionList = result as List<Dalnoro.Defined.DropDefinition>;
			}
			if (definitionList != null && definitionList.Count > 0)
			{
				uint baseId = definitionList[0].baseId;
				if (baseId != 0)
				{
					List<Dalnoro.Defined.DropDefinition> baseDefinitionList = Dalnoro.Defined.DropDefined.GetInstance().GetDropDefinitionList(baseId);
					if (baseDefinitionList != null)
					{
						// Base entries go first: a base list of 2 and an own list of 3 give 5
						// entries, with the base two at indices 0 and 1.
						definitionList.InsertRange(0, baseDefinitionList);
					}
					// Only lists with a non-zero baseId are cached; the others go through the hook
					// again on every call.
					dic[id] = definitionList;
				}
				
			}
			return definitionList;
		}
		
		[wxb.ReplaceFunction]
		public static void Initialize(Dalnoro.Defined.DropDefined source, byte[] bytes)
		{
			dic.Clear();
			__Hotfix_Initialize.Invoke(source, bytes);
		}
	}
}
