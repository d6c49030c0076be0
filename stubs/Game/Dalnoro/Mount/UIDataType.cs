// Stand-in for the client's UIDataType: the keys of the layout numbers kept in UIData.
namespace Dalnoro.Mount
{
    public class UIDataType
    {
        public const string loopWidth = "loopWidth";
        public const string loopLine = "loopLine";
    }
}
