// Stand-in for the client's ActivityLoginBlessTextDefintion: a blessing text of the login blessing activity.
namespace Dalnoro.Defined
{
    public class ActivityLoginBlessTextDefintion
    {
        public string text;
    }
}
