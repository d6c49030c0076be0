// Stand-in for the touch plug-in's Gesture: one touch as the plug-in reports it.
using UnityEngine;

public class Gesture
{
    public int touchCount;
    public Vector2 position;
    public Vector2 deltaPosition;
}
