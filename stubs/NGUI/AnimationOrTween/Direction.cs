// Stand-in for NGUI's AnimationOrTween.Direction: which way an animation or tween plays.
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
