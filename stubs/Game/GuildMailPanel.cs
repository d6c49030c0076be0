// Stand-in for the client's GuildMailPanel: a UI panel the hot-fix opens by name.
using Dalnoro.App.UI;

public class GuildMailPanel : BasePanel
{
}
