// Stand-in for the client's AndPermissionType: Android permission names.

namespace Dalnoro.Enums
{
    public static class AndPermissionType
    {
        public const string RECORD_AUDIO = "android.permission.RECORD_AUDIO";
    }
}
