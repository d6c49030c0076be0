/*
 * Plain holder for one ActivityReplaceDefinition, with no behaviour.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityReplaceTab
	{
		public ActivityReplaceDefinition def;
	}
}
