/*
 * Adds a level label to a player head icon: Awake finds the "UIPanel" child and its "Level" label,
 * blanks the label and passes the panel with 2 to UIUtil.UpdatePanelOrder, after which levelLabel
 * reads and writes that label.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    internal class PlayerHeadIconExtend : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        private UIPanel _panel;
        private UILabel _newLabel;

        public override void Awake()
        {
            _panel = this.transform.Find("UIPanel").GetComponent<UIPanel>();
            _newLabel = _panel.transform.Find("Level").GetComponent<UILabel>();
            _newLabel.text = "";
            UIUtil.UpdatePanelOrder(_panel, 2);
        }

        public string levelLabel
        {
            // Before Awake has found the label, reading gives an empty string.
            get { return _newLabel == null ? string.Empty : _newLabel.text; }
            set
            {
                if (_newLabel != null)
                {
                    // A null or empty value only hides the label and keeps its old text, so the
                    // getter still returns that old text.
                    if (string.IsNullOrEmpty(value))
                    {
                        _newLabel.gameObject.SetActive(false);
                        return;
                    }

                    _newLabel.gameObject.SetActive(true);
                    _newLabel.text = value;
                }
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
