// Stand-in for the client's ErrorId enum: the server error codes the hot-fix names.

namespace Dalnoro.App
{
    public enum ErrorId
    {
        OtherOperationIsInProgress
    }
}
