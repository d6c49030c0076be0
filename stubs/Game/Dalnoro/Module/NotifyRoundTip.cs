// Stand-in for the client's red-dot widget: which notify type and id it shows, on the object its notify info names.
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class NotifyRoundTip : Widget
    {
        public int type;
        public object id;
        public object data;

        // The widget is shown for what it is given (a notify info, or an array of an id and one).
        public override void Init(object data)
        {
            this.data = data;
            object[] pair = data as object[];
            NotifyInfo info = (pair != null && pair.Length > 1 ? pair[1] : data) as NotifyInfo;
            if (info == null)
            {
                return;
            }
            type = info.type;
            id = pair != null ? pair[0] : info.id;
            if (info.attachObject != null)
            {
                transform.SetParent(info.attachObject.transform, false);
                transform.localPosition = new Vector3(info.offsetX, info.offsetY, 0f);
            }
        }
    }
}
