// Stand-in for the client's notify controller definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Left empty: Initialize (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class NotifyControllerDefined
    {
        private static NotifyControllerDefined _instance;

        public static NotifyControllerDefined GetInstance()
        {
            return _instance ?? (_instance = new NotifyControllerDefined());
        }

        private void Initialize(byte[] bytes)
        {
        }
    }
}
