// Stand-in for the client's class LabItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

public class LabItemInfo
{
    public LabTaskDefinition definition;
    public List<uint> heroList;
    public uint id;
    public bool isLock;
    public uint taskState;
    public uint uid;

    public void StartTask(DateTime p1)
    {
    }
}
