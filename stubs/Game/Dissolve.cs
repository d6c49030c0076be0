// Stand-in for the client's Dissolve effect: while enabled, dissolves its texture at dissolveSpeed per second and tells when done.
using System;
using UnityEngine;

public class Dissolve : MonoBehaviour
{
    public float dissolveSpeed = 1f;

    // 0 = whole, 1 = dissolved.
    public float progress;

    public event Action OnDissolveComplete;

    private void OnEnable()
    {
        progress = 0f;
    }

    private void Update()
    {
        if (progress >= 1f)
        {
            return;
        }
        progress = Mathf.Min(1f, progress + dissolveSpeed * Time.deltaTime);
        if (progress >= 1f)
        {
            OnDissolveComplete?.Invoke();
        }
    }
}
