// Stand-in for the client's UI component MailAttachmentItem: kept to what the hot-fix uses.
// Left empty: Init (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Mail
{
    public class MailAttachmentItem : MonoBehaviour
    {
        public virtual void Init(MailAttachmentInfo info, bool isGot)
        {
        }

        private CommonIcon _item;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _item = transform.Find("item").GetComponent<CommonIcon>();
        }
    }
}
