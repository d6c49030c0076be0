// Stand-in for the client's LangManager: the language the client runs in.
namespace Dalnoro.App.Misc
{
    public static class LangManager
    {
        public static string systemLang = "cn";
    }
}
