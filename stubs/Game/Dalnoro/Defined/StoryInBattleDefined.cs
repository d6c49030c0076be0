// Stand-in for the client's StoryInBattleDefined: its config table, as loaded.
// Its config file name (Table "storyInBattle") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (a patch of src replaces it).

namespace Dalnoro.Defined
{
    public class StoryInBattleDefined
    {
        public const string Table = "storyInBattle";

        private static StoryInBattleDefined _instance;

        public static StoryInBattleDefined GetInstance()
        {
            return _instance ?? (_instance = new StoryInBattleDefined());
        }

        public void Initialize(byte[] bytes)
        { }
    }
}
