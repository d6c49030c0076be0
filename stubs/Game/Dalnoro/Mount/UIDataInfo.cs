// Stand-in for the client's UIDataInfo: one named number stored on a UI object.
namespace Dalnoro.Mount
{
    public class UIDataInfo
    {
        public string key;
        public float value;
    }
}
