/*
 * Counts item uses toward a quest, adding the used quantity whenever the item is an equip-crystal
 * item with effect type 2. Init subscribes and Destroy unsubscribes.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Property;
    using Dalnoro.Defined;

    public class ChipHeroQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            ItemManager.OnUseItemEvent += OnUseItemEvent;
        }

        private void OnUseItemEvent(uint itemId, long count, uint paramData)
        {
            var def = ItemDefined.GetInstance().GetItemDefinition(itemId);
            if (def != null && def.effectType == 2 && def.section == ItemDefinition.EnumSection.EQUIP_CRYSTAL)
            {
                // The whole used count is added; for example, using 3 qualifying items at step 4
                // gives step 7.
                this.SetProcessComplete(this.Info.CurrentStep + count);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            ItemManager.OnUseItemEvent -= OnUseItemEvent;
        }
    }
}
