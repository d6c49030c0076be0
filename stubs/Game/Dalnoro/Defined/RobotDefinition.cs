// Stand-in for the client's robot player definition: the robot's profile.
namespace Dalnoro.Defined
{
    public class RobotDefinition
    {
        public uint id;
        public string name;
        public uint level;
        public uint headImgId;
        public uint headBorder;

        public uint GetHeadBorder()
        {
            return headBorder;
        }
    }
}
