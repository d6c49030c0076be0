// Stand-in for the client's system mail sub-type definition: its text.
namespace Dalnoro.App
{
    public class MailSystemSubtypeDefinition
    {
        public uint id;
        public string content;
    }
}
