// Stand-in for Spine.Skin: a named set of attachments.
namespace Spine
{
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
