/*
 * Replaces BattleResultInfo.ParseExtend: only results for command id c3052 get their scene type
 * set to Ordeal, and results for every other command are left unchanged.
 */
using wxb;
using Qingame.Sproto;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.App.Duplicate.BattleResultInfo))]
	class HotBattleResultInfo
	{
		[ReplaceFunction]
		public static void ParseExtend(BattleResultInfo resultInfo, SpObject spObject, string commandId = null)
		{
			if (commandId == "c3052" && resultInfo != null)
			{
				resultInfo.sceneType = (byte)SceneStageType.Ordeal;
			}
		}
	}
}
