/*
 * One row of a result list, showing str1 as the name and a status line. The status is the
 * localized success text when str3 is empty; otherwise it is str3 followed by the localized
 * skipped text, in red.
 */
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class QuickButlerItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _desLabel;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public void Init(QuickButlerDes des)
        {
            _nameLabel.text = des.str1;
            // A null or empty str3 counts as success.
            if (string.IsNullOrEmpty(des.str3))
            {
                _desLabel.text = LangDefined.GetText("成功");
            }
            else
            {
                // [D61818] … [-] is NGUI colour markup around the skipped text.
                _desLabel.text = string.Format("[C][D61818]{0} {1}[-][/C]", des.str3, LangDefined.GetText("已跳过"));
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
