// Stand-in for Spine.Event: a user event fired from an animation's timeline.
namespace Spine
{
    public class Event
    {
    }
}
