// Stand-in for the client's TextDefinition: a row of the help text table (title and text).
namespace Dalnoro.Defined
{
    public class TextDefinition
    {
        public string title;
        public string text;
    }
}
