/*
 * Carries a public name string and an unsigned id, with no behavior.
 */
namespace Dalnoro.Module
{
    public class HelpExplainClickInfo
    {
        public string name;
        public uint id;
    }
}
