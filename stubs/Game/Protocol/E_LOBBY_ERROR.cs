// Stand-in for the client's lobby error codes: the ones the hot-fix names.
namespace Protocol
{
    public enum E_LOBBY_ERROR
    {
        LOBBY_ERROR_NO_USERID = 1
    }
}
