/*
 * Reuses the throne history panel unchanged and adds no members of its own.
 */
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class SixThroneHistoryPanel : ThroneHistoryPanel
    {
    }
}
