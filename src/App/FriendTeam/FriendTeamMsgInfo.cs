namespace Dalnoro.App.FriendTeam
{
    /// <summary>
    /// One team message pushed by the server: what happened, to whom, and the team's new name.
    /// </summary>
    public class FriendTeamMsgInfo
    {
        public FriendTeamMsgType Type;
        public uint userId;
        public string teamName;

        public void Clear()
        {
            Type = 0;
            userId = 0;
            teamName = null;
        }
    }
}
