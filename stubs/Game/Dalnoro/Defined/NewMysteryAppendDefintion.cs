// Stand-in for the client's mystery-path round definition: its section and levels.
namespace Dalnoro.Defined
{
    public class NewMysteryAppendDefintion
    {
        public uint id;
        public uint sectionId;
        public uint[] levelId = new uint[0];
        public uint[] itemId = new uint[0];
        public uint[] itemNum = new uint[0];
        public uint banHeroNum;
    }
}
