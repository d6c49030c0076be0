// Stand-in for the client's PressState enum: the members the hot-fix names.
public enum PressState
{
    CHAT_TOOLBAR_WORLD,
    CHAT_TOOLBAR_GUILD,
    CHAT_TOOLBAR_PRIVATE
}
