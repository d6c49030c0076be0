/*
 * Two public static int values, FriendTeam and Medal, that any code can read or reassign.
 */
namespace Dalnoro.Hotfix
{
	public class HotfixTaskPanelFlag
	{
		public static int FriendTeam = 3;
		public static int Medal = 4;
	}
}
