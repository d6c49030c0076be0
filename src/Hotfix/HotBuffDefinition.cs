/*
 * Marks BuffDefinition for replacement but replaces none of its members.
 */
using Qingame.Sproto;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Fight;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Defined.BuffDefinition))]
	class HotBuffDefinition 
	{

	}
}
