/*
 * Registers a wxb replacement type for DropDataDefinition that replaces no members.
 */
using Qingame.Utils;
using Dalnoro.App.Item;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Defined.DropDataDefinition))]
	class HotDropDataDefinition
	{

	}
}
