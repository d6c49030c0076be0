// Stand-in for the client's GuideCompleteConditionType: what completes a guide.

namespace Dalnoro.App.Guide
{
    public enum GuideCompleteConditionType : byte
    {
        LevelCheckpointPass = 1,
    }
}
