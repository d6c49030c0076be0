// Stand-in for the client's NewPlayerTipsSubDefinition: one titled text of a help-tips entry.
namespace Dalnoro.Defined
{
    public class NewPlayerTipsSubDefinition
    {
        public string title;
        public string name;
        public string text;
    }
}
