// Stand-in for the client's GuildMailPanel: a UI panel the hot-fix opens by name; it holds the mail's sub panel.
using Dalnoro.App.UI;
using Dalnoro.Module;

public class GuildMailPanel : BasePanel
{
    private GuildMailSubPanel _subPanel;

    private void Awake()
    {
        ViewParts.Fill(this);
    }
}
