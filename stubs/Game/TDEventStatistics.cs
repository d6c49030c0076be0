// Stand-in for the client's event statistics: the hooks the hot-fix calls; nothing is reported.
// Left empty: NewUser_EnterGame, MainScene_GeneralRecruit, MainScene_AdvancedRecruit, MainScene_SupportRecruit (analytics).
public static class TDEventStatistics
{
    public static byte ClickPayPanelType;

    public static void MainScene_SupportRecruit()
    {
    }

    public static void MainScene_GeneralRecruit()
    {
    }

    public static void MainScene_AdvancedRecruit()
    {
    }

    public static void NewUser_EnterGame()
    {
    }
}
