// Stand-in for the client's EmojiText: a label that shows text with emoji codes.
using UnityEngine;

namespace Dalnoro.Module
{
    public class EmojiText : MonoBehaviour
    {
        private UILabel _label;
        private string _emojiText = string.Empty;

        public UILabel label
        {
            get
            {
                if (_label == null)
                {
                    _label = GetComponent<UILabel>() ?? gameObject.AddComponent<UILabel>();
                }
                return _label;
            }
        }

        public string emojiText
        {
            get { return _emojiText; }
            set
            {
                _emojiText = value ?? string.Empty;
                label.text = _emojiText;
            }
        }
    }
}
