/*
 * Redirects two TipsManager calls. Old item, equipment and pet tip skin names are swapped for
 * their hotfix layout names before the original lookup runs. Click-triggered tips are registered
 * as HoldTransmission instead.
 */
using Qingame;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;
using UnityEngine;
using Dalnoro.App.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(TipsManager))]
    public class HotTipsManager
    {
        /// <summary>
        /// Set to true for equipment tips and false for item tips, so the shared new item skin can
        /// tell which one it is showing. Pet lookups leave it unchanged.
        /// </summary>
        public static bool isEquip;
        static wxb.Hotfix __Hotfix_GetTipsSkin;
        static wxb.Hotfix __Hotfix_Register;
        /// <summary>
        /// 20.12.02 : 热更布局UI
        /// 与原方法不同，这里必须是热更内的类型了
        /// </summary>
        [ReplaceFunction]
        static GameObject GetTipsSkin(string skinType)
        {
            if(skinType == "ItemTipsSkin")
            {
                skinType = HotfixUITipsSkinType.ItemTipsNewSkin;
                isEquip = false;
            }
            if(skinType == "EquipTipsSkin")
            {
                skinType = HotfixUITipsSkinType.ItemTipsNewSkin;
                isEquip = true;
            }
            else if(skinType == "PetTipsSkin")
            {
                skinType = HotfixUITipsSkinType.NewPetTipsSkin;
            }
            return __Hotfix_GetTipsSkin.Invoke(null, skinType) as GameObject;
        }
        /// <summary>
        /// Only the Click trigger is changed. All other trigger types and arguments pass to the
        /// original Register unchanged.
        /// </summary>
        [ReplaceFunction]
        public static void Register(TipsTriggerType triggerType, string skinType, GameObject target, byte direction = 2, object data = null)
        {
            if (triggerType == TipsTriggerType.Click)
            {
                triggerType = TipsTriggerType.HoldTransmission;

            }
            __Hotfix_Register.Invoke(null, triggerType, skinType, target, direction, data);
        }
    }
}
