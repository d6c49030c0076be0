// Stand-in for the client's InteractionDefined: its config table, as loaded.
// Left empty: Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class InteractionDefined
    {
        private static InteractionDefined _instance;

        public static InteractionDefined GetInstance()
        {
            return _instance ?? (_instance = new InteractionDefined());
        }

        public void Initialize(byte[] bytes)
        {
        }
    }
}
