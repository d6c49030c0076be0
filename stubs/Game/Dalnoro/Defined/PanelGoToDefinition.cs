// Stand-in for the client's jump definition: which panel (or activity) a "go to" opens and with what.
namespace Dalnoro.Defined
{
    public class PanelGoToDefinition
    {
        public uint id;
        public string panelName;
        public object param;
        public bool isAvtivity;
        public string activityType;
        public uint funcOpenId;
    }
}
