// Stand-in for the client's NoPromptAlertType enum: the members the hot-fix names.
public enum NoPromptAlertType
{
    HeroPathPVE
}
