/*
 * Gives item backgrounds for two new arena types. TopArena (4) picks one of two backgrounds
 * depending on whether the top arena flow is at the Qualified step, and HeroPath (5) has its own.
 * Every other type goes to the wrapped GetItemBgId.
 */
using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaSelectFlag))]
	public class HotArenaSelectFlag
    {
		public static byte TopArena = 4;
		public static byte HeroPath = 5;
		static wxb.Hotfix __Hotfix_GetItemBgId;

		[ReplaceFunction]
		public static uint GetItemBgId(byte type)
		{
			if (type == TopArena)
			{
				// Only the Qualified step gets TopArena_1; every other step falls back to
				// TopArena_0.
				if (HotfixArenaManager.topArenaHandler.GetCurStep() == (byte)TopArenaFlowStep.Qualified)
				{
					return (uint)ItemBgType.TopArena_1;
				}
				return (uint)ItemBgType.TopArena_0;
			}
			else if (type == HeroPath)
			{
				return (uint)ItemBgType.HeroPath;
			}
			return (uint)__Hotfix_GetItemBgId.Invoke(null, type);
		}
    }
}
