/*
 * Shows one card slot as a skill icon with an optional effect. Awake caches the child nodes. Show
 * or ShowByCardId then fills the icon, or hides it when given 0. Both calls turn the effect off,
 * so ShowEffect must be called after them for the effect to stay visible.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App;
using UnityEngine;
using Dalnoro.App.UI;
namespace Dalnoro.Module
{
    public class MysteryAppendCardItem : IGameHotFixItemInterface
    {
        IconLoad icon;
        GameObject addFlag;

        uint _cardId;
        GameObject effect;
        public override void Awake()
        {
            addFlag = transform.Find("add").gameObject;
            icon = transform.Find("Icon").AddComponent<IconLoad>();
            effect = transform.Find("effect").gameObject;
        }
        public void Show(uint uid)
        {
            effect.gameObject.SetActive(false);
            _cardId = uid;
            if(uid==0)
            {
                icon.gameObject.SetActive(false);
                return;
            }
            // The uid names a card instance the player owns. Its definition id, found by matching
            // the uid in selfCards, is what selects the icon.
            NewMysteryCardInfo card = NewMysteryAppendManager.Data.selfCards.Find(p=>p.uid==_cardId);
            NewMysteryAppendCardDefintion def = NewMysteryAppendDefined.GetInstance().GetCard(card.id);
            icon.gameObject.SetActive(true);
            icon.Init("Icon/Skill", def.IconId);
        }
        public void ShowByCardId(uint cardId)
        {
            effect.gameObject.SetActive(false);
            if (cardId == 0)
            {
                icon.gameObject.SetActive(false);
                return;
            }
            NewMysteryAppendCardDefintion def = NewMysteryAppendDefined.GetInstance().GetCard(cardId);
            icon.gameObject.SetActive(true);
            icon.Init("Icon/Skill", def.IconId);
        }
        public void ShowEffect()
        {
            effect.gameObject.SetActive(true);
        }
        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
    }
}
