// Stand-in for the client's ranking-system tab: its name, place and the ranking types it shows.
namespace Dalnoro.App.Rank
{
    public class RSRanksData
    {
        public int index;
        public string name;
        public byte type;
        public uint[] rankTypes;
    }
}
