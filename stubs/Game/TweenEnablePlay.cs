// Stand-in for the client's TweenEnablePlay: restarts the tweens of its object each time it is enabled.
using UnityEngine;

public class TweenEnablePlay : MonoBehaviour
{
    private void OnEnable()
    {
        foreach (UITweener tween in GetComponents<UITweener>())
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
