// Stand-in for the client's StoryInBattleDefined: a definition table; holds the rows the client loads into it.
// Left empty: Initialize (a patch of src replaces it).

namespace Dalnoro.Defined
{
    public class StoryInBattleDefined
    {
        public void Initialize(byte[] bytes)
        { }
    }
}
