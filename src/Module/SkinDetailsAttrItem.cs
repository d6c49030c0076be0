/*
 * One attribute row that shows a current value, an optional next value behind an arrow and an
 * optional attribute name; SkinDetailsPanel fills it through Refresh after Awake has cached the
 * labels.
 */
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SkinDetailsAttrItem : IGameHotFixItemInterface
    {
        private UILabel _preLabel;
        private UILabel _nextLabel;
        private Transform _arrow;
        private UILabel _attrLabel;

        public override void Awake()
        {
            _preLabel = transform.Find("PreLabel").GetComponent<UILabel>();
            _nextLabel = transform.Find("NextLabel").GetComponent<UILabel>();
            _arrow = transform.Find("Arrow");
            // The Label child is optional; when it is absent _attrLabel stays null and Refresh
            // never sets a name.
            _attrLabel = transform.Find("Label")?.GetComponent<UILabel>();
        }

        public void Refresh(string str1, string str2, string attr = null)
        {
            _preLabel.text = str1;
            _nextLabel.text = str2;
            // Visibility only changes when the row has an Arrow child. An empty or null str2 then
            // hides both the arrow and the next label, e.g. Refresh("5", "") shows only 5.
            if (_arrow != null)
            {
                if (string.IsNullOrEmpty(str2))
                {
                    _arrow.gameObject.SetActive(false);
                    _nextLabel.gameObject.SetActive(false);
                }
                else
                {
                    _arrow.gameObject.SetActive(true);
                    _nextLabel.gameObject.SetActive(true);
                }
            }

            // A null or empty attr leaves the previous name text in place.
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
