// Stand-in for the client's FightSettingHeroListItemIcon: the hero icon of a fight-setting list item, a CommonIcon (HotFightSettingHeroListItem reads it as one).
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class FightSettingHeroListItemIcon : CommonIcon
    {
    }
}
