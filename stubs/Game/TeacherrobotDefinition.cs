// Stand-in for the client's mentor robot definition: the robot player's profile.
public class TeacherrobotDefinition
{
    public uint userId;
    public string name;
    public uint level;
    public uint headImg;
    public uint headBorder;
    public uint title;
}
