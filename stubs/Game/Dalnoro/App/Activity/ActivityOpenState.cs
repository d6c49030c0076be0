// Stand-in for the client's enum ActivityOpenState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public enum ActivityOpenState
    {
        None,
        Plan,
        Activity,
        Over,
        OPENED,
        Opening,
        OPEN,
        Open,
        ACTIVITY_OPEN,
        Normal,
        HaveReward,
        NotOpen,
        End,
        Opened,
        Doing,
        Closed,
        Begining,
        Started,
        OPENING,
        InActivity,
        UNDERWAY,
        IsOpen,
        Openning,
        IN,
        NotAutoOpen,
        Period,
        ActivityStateInOpen,
    }
}
