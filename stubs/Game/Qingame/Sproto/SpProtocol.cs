// Stand-in for Sproto's protocol description: here only its name (the command).
namespace Qingame.Sproto
{
    public class SpProtocol
    {
        public string Name;

        public SpProtocol(string name)
        {
            Name = name;
        }
    }
}
