// Stand-in for the client's class LabItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Lab;

public class LabItemInfo
{
    public LabTaskDefinition definition;
    public List<uint> heroList;
    public uint id;
    public bool isLock;
    public uint taskState;
    public uint uid;

    public DateTime startTime;

    // The task is under way from time.
    public void StartTask(DateTime time)
    {
        startTime = time;
        taskState = LabTimeState.DOING;
    }
}
