// Stand-in for the client's AlertInfo: what an alert window shows and what its buttons call.
using System;

namespace Dalnoro.App.UI
{
    public class AlertInfo
    {
        public string title;
        public string subTitle;
        public string message;
        public string confirmLabel;
        public string cancelLabel;
        public object extraData;
        public Action<object> OnConfirm;
        public Action<object> OnCancel;
        public bool hideClose;
        public NGUIText.Alignment alignment;
    }
}
