// Stand-in for the client's GuideUIParamObj: holds what it is given.
using UnityEngine;

namespace Dalnoro.App.Guide
{
    public class GuideUIParamObj
    {
        public GameObject interactiveObj;
    }
}
