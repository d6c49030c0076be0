// Stand-in for the client's LoggerManager: holds what it is given.

public class LoggerManager
{
    public static bool isShowLog;
}
