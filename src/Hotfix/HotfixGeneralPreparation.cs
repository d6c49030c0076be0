using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Values the hot-fix keeps for the session by key (for example the "serverId_sc" and
    /// "accountId_sc" that the server list reads back).
    /// </summary>
    public static class HotfixGeneralPreparation
    {
        public static Dictionary<string, object> keyValues = new Dictionary<string, object>();
    }
}
