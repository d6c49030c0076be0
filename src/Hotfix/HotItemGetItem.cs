/*
 * Patches the item-get entry so that its rarity effect's visibility survives the fade-in
 * animation. PlayTweenAlpha records whether the icon's private _rarityEffects object is active,
 * under key isShowRarityEffect in a UIData component on the name label, and then runs the
 * original. OnFinished runs the original first, then hides the effect again when that record reads
 * 0 and the icon is not cached. OnDisable resets the icon's _isShowRarityEffect flag before the
 * original runs. RefreshUI re-initialises the icon as equipment carrying inscription data when
 * such data is found.
 */
using Dalnoro;
using Dalnoro.Hotfix;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 获得物品
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemGetItem))]
    class HotItemGetItem 
    {
        private static wxb.Hotfix __Hotfix_PlayTweenAlpha;
        private static wxb.Hotfix __Hotfix_OnFinished;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_RefreshUI;
    
        [ReplaceFunction]
        private static void PlayTweenAlpha(ItemGetItem source, float delay)
        {
            try
            {
                if (source.icon != null && source.nameLabel != null)
                {
                    ItemRarityEffects effects = source.icon.GetPrivateField("_rarityEffects") as ItemRarityEffects;
                    if(effects != null)
                    {
                        UIData uiData = source.nameLabel.GetComponent<UIData>();
                        if (uiData == null)
                        {
                            uiData = source.nameLabel.transform.AddComponent<UIData>();
                        }
                        // The entry is reused across plays, so an existing key is updated rather
                        // than a second one being added.
                        var info = uiData._dateList.Find(p => p.key == "isShowRarityEffect");
                        if (info == null)
                        {
                            info = new UIDataInfo();
                            info.key = "isShowRarityEffect";
                            uiData._dateList.Add(info);
                        }
                        info.value = (effects.gameObject.activeSelf ? 1 : 0);
                    }
                }
            }
            catch { }

            // The original runs after the record is written, and also when recording throws,
            // because the empty catch swallows every exception.
            __Hotfix_PlayTweenAlpha.Invoke(source, delay);
        }

        [ReplaceFunction]
        private static void OnFinished(ItemGetItem source)
        {
            __Hotfix_OnFinished.Invoke(source);
            try
            {
                if (source.icon != null && !source.icon.IsCache && source.nameLabel != null)
                {
                    UIData uiData = source.nameLabel.GetComponent<UIData>();
                    // 1 is passed as the default value, and the effect is hidden only when the
                    // stored value compares equal to 0.
                    if (uiData != null && uiData.GetValueByKey("isShowRarityEffect", 1f) == 0)
                    {
                        ItemRarityEffects effects = source.icon.GetPrivateField("_rarityEffects") as ItemRarityEffects;
                        if (effects != null)
                        {
                            effects.gameObject.SetActive(false);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 禁用时重置稀有度特效的显示状态
        /// </summary>
        /// <param name="source"></param>
        [ReplaceFunction]
        private static void OnDisable(ItemGetItem source)
        {
            //解决快速连续动画播放时，显示特效的是上一次播放的动画
            if (source.icon != null)
            {
                source.icon.SetPrivateField("_isShowRarityEffect", true);
            }

            __Hotfix_OnDisable.Invoke(source);
        }
        [ReplaceFunction]
        private static void RefreshUI(ItemGetItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            EquipInscriptionInfo extraInfo = HotEquipInfoUtil.GetItemGetInfoInscriptionInfo(source.Info);
            // Only a single entry of type 6 with count 1 and at least one activated inscription
            // gets its icon rebuilt from an EquipInfo keyed by the item id. All other entries keep
            // what the original RefreshUI drew.
            if (extraInfo != null && extraInfo.activationList.Count > 0 && source.Info.type == 6 && source.Info.count == 1)
            {//装备且解锁了铭文将使用source.Info.id当做裝备ID展示出来
                EquipInfo info = new EquipInfo();
                info.equipId = source.Info.id;
                HotEquipInfoUtil.SetEquipInscriptionInfo(info, extraInfo);
                source.icon.Init(info);
            }
        }
    }

}
