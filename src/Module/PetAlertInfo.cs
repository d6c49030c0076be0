/*
 * Data filled by callers and read by DefaultReturnAlertPanel. Empty strings make the panel hide
 * the subtitle and use localized captions, and extraData affects the panel only when it is a bool.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class PetAlertInfo
    {
        public string title = string.Empty;

        public string subTitle = string.Empty;

        public string message = string.Empty;

        public Action<object> OnConfirm;

        public Action<object> OnCancel;

        public string confirmLabel = string.Empty;

        public object confirmParam = null;

        public string cancelLabel = string.Empty;

        public object cancleParam = null;

        public object extraData = null;

        public NGUIText.Alignment alignment = NGUIText.Alignment.Center;

        public bool hideClose = false;

        public List<AwardInfoDefinition> list;
    }
}
