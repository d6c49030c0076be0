// Stand-in for the client's LabStatus: the states of a lab task.

namespace Dalnoro.App.Lab
{
    public enum LabStatus
    {
        Complete = 2,
    }
}
