/*
 * Replaces DuplicateVerify.VerifyCanFight, adding a progression check on top of the result from
 * __Hotfix_VerifyCanFight. A true base result becomes false unless the level is the first level of
 * section 1 at difficulty 1, or its predecessor (found through DuplicateDefined.GetPreLevel) is
 * passed in adventureHandler. A false base result is returned unchanged.
 */
using wxb;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Fight;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Prefs;
using Dalnoro.App.User;
using UnityEngine;
using Dalnoro.App.Version;

namespace Dalnoro.Hotfix
{
	/// <summary>
	/// 检查是否可以战斗，检查副本中的拦路杀
	/// </summary>
	[AutoInitAndRelease]
	[ReplaceType(typeof(DuplicateVerify))]
	class HotDuplicateVerify
	{
		private static wxb.Hotfix __Hotfix_VerifyCanFight;

		[ReplaceFunction]
		public static bool VerifyCanFight(uint sectionId, byte difficulty, uint levelId, bool isShowTip = true, bool ignoreLevel = false)
		{
			bool result = (bool)__Hotfix_VerifyCanFight.Invoke(null, sectionId, difficulty, levelId, isShowTip, ignoreLevel);

            if(result)
            {
                LevelDefinition level = DuplicateDefined.GetInstance().GetLevelDefinition(sectionId, difficulty, levelId);
                // When the level is missing, or the player is below its openLevel and ignoreLevel
                // is not set, the base result is kept as is.
                if(level != null && (UserManager.level >= level.openLevel || ignoreLevel))
                {
                    if (sectionId == 1 && levelId == 1 && difficulty == 1) return true;
                    LevelDefinition preLevel = DuplicateDefined.GetInstance().GetPreLevel(sectionId, levelId);
                    // A null predecessor also fails. For example, section 1, level 1 at difficulty
                    // 2 has no predecessor, since GetPreLevel(1, 1) returns null.
                    if (preLevel  != null && DuplicateManager.adventureHandler.GetLevelIsPass(preLevel.sectionId, preLevel.difficulty, preLevel.id)) return true;
                    return false;
                }
            }
			return result;
		}
	}
}
