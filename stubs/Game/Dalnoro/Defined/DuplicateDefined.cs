// Stand-in for the client's DuplicateDefined: the copy sections and levels, looked up as they were loaded.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DuplicateDefined
    {
        private static DuplicateDefined _instance;

        public static DuplicateDefined GetInstance()
        {
            return _instance ?? (_instance = new DuplicateDefined());
        }

        public List<SectionDefinition> adventureList = new List<SectionDefinition>();
        public Dictionary<uint, SectionDefinition> sections = new Dictionary<uint, SectionDefinition>();
        // Levels by section, then by (difficulty, level id), in table order.
        public Dictionary<uint, List<KeyValuePair<(uint difficulty, uint id), LevelDefinition>>> levels = new Dictionary<uint, List<KeyValuePair<(uint difficulty, uint id), LevelDefinition>>>();

        public void AddLevel(uint sectionId, uint difficulty, uint levelId, LevelDefinition def)
        {
            if (!levels.TryGetValue(sectionId, out var list))
            {
                levels[sectionId] = list = new List<KeyValuePair<(uint difficulty, uint id), LevelDefinition>>();
            }
            list.Add(new KeyValuePair<(uint difficulty, uint id), LevelDefinition>((difficulty, levelId), def));
        }

        public SectionDefinition GetSectionDefinition(uint sectionId)
        {
            return sections.TryGetValue(sectionId, out SectionDefinition def) ? def : null;
        }

        public LevelDefinition GetLevelDefinition(uint sectionId, uint levelId)
        {
            if (levels.TryGetValue(sectionId, out var list))
            {
                foreach (var item in list)
                {
                    if (item.Key.id == levelId)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        public LevelDefinition GetLevelDefinition(uint sectionId, byte difficulty, uint levelId)
        {
            if (levels.TryGetValue(sectionId, out var list))
            {
                foreach (var item in list)
                {
                    if (item.Key.difficulty == difficulty && item.Key.id == levelId)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        public List<LevelDefinition> GetLevelDefinitionList(uint sectionId, byte difficulty = 1)
        {
            List<LevelDefinition> result = new List<LevelDefinition>();
            if (levels.TryGetValue(sectionId, out var list))
            {
                foreach (var item in list)
                {
                    if (item.Key.difficulty == difficulty)
                    {
                        result.Add(item.Value);
                    }
                }
            }
            return result;
        }

        public uint GetMaxLevelId(uint sectionId, byte difficulty)
        {
            uint max = 0;
            if (levels.TryGetValue(sectionId, out var list))
            {
                foreach (var item in list)
                {
                    if (item.Key.difficulty == difficulty && item.Key.id > max)
                    {
                        max = item.Key.id;
                    }
                }
            }
            return max;
        }

        public byte GetDifficulty(uint sectionId, uint levelId)
        {
            if (levels.TryGetValue(sectionId, out var list))
            {
                foreach (var item in list)
                {
                    if (item.Key.id == levelId)
                    {
                        return (byte)item.Key.difficulty;
                    }
                }
            }
            return 1;
        }

        public bool GetIsBossLevel(uint sectionId, byte difficulty, uint levelId)
        {
            LevelDefinition def = GetLevelDefinition(sectionId, difficulty, levelId);
            return def != null && def.isBoss;
        }

        // The last level of the difficulty in table order.
        public LevelDefinition GetSectionLastLevel(uint sectionId, byte difficulty = 1)
        {
            List<LevelDefinition> list = GetLevelDefinitionList(sectionId, difficulty);
            return list.Count > 0 ? list[list.Count - 1] : null;
        }

        // The level listed just before the given one in its section, or null for the first.
        public LevelDefinition GetPreLevel(uint sectionId, uint levelId)
        {
            if (levels.TryGetValue(sectionId, out var list))
            {
                for (int i = 1; i < list.Count; i++)
                {
                    if (list[i].Key.id == levelId)
                    {
                        return list[i - 1].Value;
                    }
                }
            }
            return null;
        }
    }
}
