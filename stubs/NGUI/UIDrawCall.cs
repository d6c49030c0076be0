// Stand-in for NGUI's UIDrawCall: only its clipping modes; drawing does nothing.
using UnityEngine;

public class UIDrawCall
{
    public delegate void OnRenderCallback(Material mat);

    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }
}
