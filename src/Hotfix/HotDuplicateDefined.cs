/*
 * Replaces DuplicateDefined so that its section and level lookups are answered by a
 * DuplicateSubDefined chosen by section id. GetInstance keeps the singleton in the class's private
 * static _instance and creates it on first use. On every call, it also asks DuplicateSubDefined
 * for the instance named by DuplicateListDefined.duplicateName. Each lookup fetches
 * DuplicateSubDefined.GetInstance for the section or fort id and forwards the call. When none is
 * found, it falls back to null for definitions and lists, false for the boss check, 1 for the
 * difficulty and 0 for the max level id.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Defined.DuplicateDefined))]
	class HotDuplicateDefined
	{
		[wxb.ReplaceFunction]
		public static Dalnoro.Defined.DuplicateDefined GetInstance()
		{
			// The singleton is read and written by reflection on the private static field, so it
			// is the same object that any code reading _instance sees.
			Dalnoro.Defined.DuplicateDefined _instance = ClassPrivateTool.GetStaticNoPublicField(typeof(Dalnoro.Defined.DuplicateDefined), "_instance") as Dalnoro.Defined.DuplicateDefined;
			if (_instance == null)
			{
				_instance = new Dalnoro.Defined.DuplicateDefined();
				ClassPrivateTool.SetStaticNoPublicField(typeof(Dalnoro.Defined.DuplicateDefined), "_instance", _instance);
			}
			DuplicateSubDefined.GetInstance(Dalnoro.Defined.DuplicateListDefined.duplicateName);
			return _instance;
		}

		[wxb.ReplaceFunction]
		public static Dalnoro.Defined.SectionDefinition GetSectionDefinition(Dalnoro.Defined.DuplicateDefined def, uint sectionId)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
				return dsd.GetSectionDefinition(sectionId);
			
			return null;
		}

		[wxb.ReplaceFunction]
		public static System.Collections.Generic.List<Dalnoro.Defined.LevelDefinition> GetLevelDefinitionList(Dalnoro.Defined.DuplicateDefined def, uint sectionId, byte difficulty = 1)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
			{
				return dsd.GetLevelDefinitionList(sectionId, difficulty);
			}
			return null;
		}

		/// <summary>
		/// The two GetLevelDefinition overloads are told apart by the names given to
		/// ReplaceFunction: _0 for the one without a difficulty and _1 for the one with it.
		/// </summary>
		[wxb.ReplaceFunction("__Hotfix_GetLevelDefinition_0")]
		public static Dalnoro.Defined.LevelDefinition GetLevelDefinition(Dalnoro.Defined.DuplicateDefined def, uint sectionId, uint levelId)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
			{
				return dsd.GetLevelDefinition(sectionId, levelId);
			}
			return null;
		}

		[wxb.ReplaceFunction("__Hotfix_GetLevelDefinition_1")]
		public static Dalnoro.Defined.LevelDefinition GetLevelDefinition(Dalnoro.Defined.DuplicateDefined def, uint sectionId, byte difficulty, uint levelId)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
			{
				return dsd.GetLevelDefinition(sectionId, difficulty, levelId);
			}
			return null;
		}

		[wxb.ReplaceFunction]
		public static byte GetDifficulty(Dalnoro.Defined.DuplicateDefined def, uint sectionId, uint levelId)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
			{
				return dsd.GetDifficulty(sectionId, levelId);
			}
			return 1;
		}

		[wxb.ReplaceFunction]
		public static Dalnoro.Defined.LevelDefinition GetPreLevel(Dalnoro.Defined.DuplicateDefined def, uint fortId, uint levelId)
		{
			// The fort id is used as the lookup key in the same way the other methods use a
			// section id.
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(fortId);
			if (dsd != null)
			{
				return dsd.GetPreLevel(fortId, levelId);
			}
			return null;
		}

		[wxb.ReplaceFunction]
		public static bool GetIsBossLevel(Dalnoro.Defined.DuplicateDefined def, uint sectionId, byte difficulty, uint levelId)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			// With no sub-definition, the && short-circuits, so the result is false without
			// calling into it.
			return dsd != null && dsd.GetIsBossLevel(sectionId, difficulty, levelId);
		}

		[wxb.ReplaceFunction]
		public static Dalnoro.Defined.LevelDefinition GetSectionLastLevel(Dalnoro.Defined.DuplicateDefined def, uint sectionId, byte difficulty = 1)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
			{
				return dsd.GetSectionLastLevel(sectionId, difficulty);
			}
			return null;
		}

		[wxb.ReplaceFunction]
		public static uint GetMaxLevelId(Dalnoro.Defined.DuplicateDefined def, uint sectionId, byte difficulty)
		{
			DuplicateSubDefined dsd = DuplicateSubDefined.GetInstance(sectionId);
			if (dsd != null)
			{
				return dsd.GetMaxLevelId(sectionId, difficulty);
			}
			return 0;
		}
	}
}
