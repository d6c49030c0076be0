// Stand-in for the client's enum ActivityState: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public enum ActivityState
    {
        Release,
        ON,
        Runing,
        Opening,
        In,
        Ok,
        Open,
        Play,
        open,
        Running,
        START,
    }
}
