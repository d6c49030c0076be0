/*
 * Shows a label pair. Refresh always sets the first label, and sets the second only when the text
 * is non-empty and the optional "Label" child exists. Passing null or an empty string keeps the
 * second label's previous text.
 */
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class SkinBookDetailsAttrItem : IGameHotFixItemInterface
    {
        private UILabel _preLabel;
        private UILabel _attrLabel;

        public override void Awake()
        {
            _preLabel = transform.Find("PreLabel").GetComponent<UILabel>();
            // The "Label" child may be missing; the null-conditional then leaves _attrLabel null,
            // which Refresh checks.
            _attrLabel = transform.Find("Label")?.GetComponent<UILabel>();
        }

        public void Refresh(string str1, string attr = null)
        {
            _preLabel.text = str1;
            if (!string.IsNullOrEmpty(attr) && _attrLabel != null)
            {
                _attrLabel.text = attr;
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
