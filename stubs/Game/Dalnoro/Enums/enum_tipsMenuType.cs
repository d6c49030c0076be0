// Stand-in for the client's enum_tipsMenuType: the kinds of menu a tips skin shows.
namespace Dalnoro.Enums
{
    public enum enum_tipsMenuType
    {
        ETipsMenu_MoreInfo,
    }
}
