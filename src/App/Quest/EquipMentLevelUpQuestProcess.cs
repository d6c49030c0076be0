/*
 * Adds one quest step for every equipment magic upgrade, ignoring which item was upgraded and its
 * attributes.
 */
namespace Dalnoro.App.Quest
{
    using Qingame.Collections;
    using Dalnoro.App.Property;

    public class EquipMentLevelUpQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            EquipManager.OnEquipMagicUp += this.OnEquipMagicUp;
        }

        private void OnEquipMagicUp(uint uid, uint oldId, uint equipId, DoubleTable att)
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            EquipManager.OnEquipMagicUp -= this.OnEquipMagicUp;
        }
    }
}
