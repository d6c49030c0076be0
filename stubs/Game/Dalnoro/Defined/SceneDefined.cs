// Stand-in for the client's scene definitions: the fight scenes it was given, by id or at random.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class SceneDefined
    {
        private static SceneDefined _instance;
        private readonly Random _random = new Random();

        // Fight scenes by id.
        public readonly Dictionary<uint, SceneFightDefinition> scenes = new Dictionary<uint, SceneFightDefinition>();

        public static SceneDefined GetInstance()
        {
            return _instance ?? (_instance = new SceneDefined());
        }

        public SceneFightDefinition GetSceneFightDefinition(long id)
        {
            SceneFightDefinition def;
            scenes.TryGetValue((uint)id, out def);
            return def;
        }

        public SceneFightDefinition GetRandomSceneFightDefinition()
        {
            if (scenes.Count == 0)
            {
                return null;
            }
            List<SceneFightDefinition> all = new List<SceneFightDefinition>(scenes.Values);
            return all[_random.Next(all.Count)];
        }
    }
}
