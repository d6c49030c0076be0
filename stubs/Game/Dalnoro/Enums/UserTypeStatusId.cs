// Stand-in for the client's UserTypeStatusId: named constants.

namespace Dalnoro.Enums
{
    public static class UserTypeStatusId
    {
        public const int ARENA = 1;
        public const int NORMAL = 2;
    }
}
