// Stand-in for UnityEngine.AudioClip: a sound asset (nothing is played).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
