/*
 * Fills a card face from a card definition id. Init must run first to cache the description, name
 * and icon nodes and to attach an ItemSelector to the background. ShowCard then writes the icon
 * and texts and picks the background index from the rarity. An id with no definition leaves the
 * previous contents unchanged.
 */
using Dalnoro.Defined;
using Dalnoro.App;
using UnityEngine;
using Dalnoro.App.UI;
namespace Dalnoro.Module
{
    public class NewMysteryCardShowBase
    {
        private IconLoad _icon;
        private UILabel _desLabel;
        private UILabel _nameLabel;
        private ItemSelector bg;
        public void Init(Transform transform)
        {
            bg = transform.Find("Bg/CardBg").AddComponent<ItemSelector>();
            bg.Init("bg", 0);
            _desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _icon = transform.Find("_icon").AddComponent<IconLoad>();
        }
        public void ShowCard(uint cardId)
        {
            NewMysteryAppendCardDefintion def = NewMysteryAppendDefined.GetInstance().GetCard(cardId);
            if(def!=null)
            {
                _icon.Init("Icon/Skill", def.IconId);
                _desLabel.text = def.Des;
                _nameLabel.text = def.Name;
                bg.SelectIndex = (int)def.rarity;
            }
        }
    }
}
