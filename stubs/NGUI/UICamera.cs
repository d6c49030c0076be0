// Stand-in for NGUI's UICamera: the UI's event camera, which hands out the engine camera it sits on.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }
}
