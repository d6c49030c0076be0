// Stand-in for the client's new-server activity group, a seven-day style group: its scroll view is filled on Awake; nothing is drawn.
namespace Dalnoro.App.UI
{
    public class NewServerGroup : SevenGroup
    {
        private UIScrollView _sv;

        protected new void Awake()
        {
            FillParts();
            _sv = _sv ?? Part("_sv");
        }
    }
}
