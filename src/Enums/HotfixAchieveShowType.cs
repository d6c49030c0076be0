namespace Dalnoro.Enums
{
	
	//向Game.Musical.AchieveShowType增加新值时，向下面增加
	public struct HotfixAchieveShowType
	{	
		///<summary>
		///公会考核奖励
		///</summary>
		public static byte Guild = 11;
		
		///<summary>
		///副本积分奖励
		///</summary>
		public static byte Invitation = 12;
		
		///<summary>
		///古代战争奖励
		///</summary>
		public static byte AncientWars = 13;
		
		///<summary>
		///好友小队
		///</summary>
		public static byte FriendTeam = 14;
		
		///<summary>
		///好友小队囤积奖励
		///</summary>
		public static byte FriendTeamPrivilege = 15;
		
		/// <summary>
		/// 命运勋章
		/// </summary>
		public static byte Medal = 16;
		
	}
}
