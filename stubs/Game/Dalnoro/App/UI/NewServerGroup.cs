// Stand-in for the client's new-server activity group, a seven-day style group: nothing is drawn.
namespace Dalnoro.App.UI
{
    public class NewServerGroup : SevenGroup
    {
        protected new void Awake()
        {
        }
    }
}
