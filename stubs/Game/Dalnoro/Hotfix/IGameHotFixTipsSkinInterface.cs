// Stand-in for the client's IGameHotFixTipsSkinInterface: the hot-fix body of a tips window, which tells its size and place.
// Left empty: GetWidth, GetHeight, InitBg (virtual: src's tips skins override them).
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public class IGameHotFixTipsSkinInterface : IGameHotFixItemInterface
    {
        public virtual int GetWidth()
        {
            return 0;
        }

        public virtual int GetHeight()
        {
            return 0;
        }

        public virtual UIWidget InitBg()
        {
            return null;
        }

        public virtual Vector3 SetTargetPos()
        {
            return transform != null ? transform.localPosition : Vector3.zero;
        }
    }
}
