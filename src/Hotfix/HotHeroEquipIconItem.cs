/*
 * Extends the hero equipment slot icon: after the hooked Init and Hide run, it fills the slot's
 * Gemstone child with the hero's gems for that part. When the hero belongs to another player, it
 * also hides the better and have flags and marks empty slots.
 */
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Qingame.Utils;
using Qingame.Collections;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.Util;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroEquipIconItem))]

    class HotHeroEquipIconItem
    {
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_Hide;

        //替换HeroEquipIconItem的Init 展示宝石//
        [ReplaceFunction]
        static void Init(HeroEquipIconItem source, HeroInfo hInfo, EquipInfo equipinfo, byte part)
        {
            __Hotfix_Init.Invoke(source, hInfo, equipinfo, part);

            // The Gemstone child is optional, and it is only filled when its HotfixItem panel is a
            // HeroMainGemstone.
            Transform GemItem = source.transform.Find("Gemstone");
            if (GemItem != null)
            {
                HotfixItem panel = GemItem.GetComponent<HotfixItem>();
                if (panel.panel is HeroMainGemstone)
                {
                    (panel.panel as HeroMainGemstone).Init(hInfo, part);
                }
            }
            GameObject _betterFlag = ClassPrivateTool.GetPrivateField(source, "_betterFlag") as GameObject;
            bool _isotherHero = HotHeroMainPanel.IsOtherHero(hInfo);
            if (_isotherHero)
            {
                _betterFlag.gameObject.SetActive(false);
            }
            // OtherEmptyFlag shows only for another player's hero with nothing equipped in this
            // part; every other case hides it.
            source.transform.Find("OtherEmptyFlag").gameObject.SetActive(_isotherHero && equipinfo == null);
        }


        [ReplaceFunction]
        static void Hide(HeroEquipIconItem source, bool flag)
        {
            __Hotfix_Hide.Invoke(source, flag);

            // Runs after the hook, so another player's hero ends with the have flag hidden
            // whatever flag was passed.
            bool _isotherHero = HotHeroMainPanel.IsOtherHero(source.heroInfo);
            GameObject _haveFlag = ClassPrivateTool.GetPrivateField(source, "_haveFlag") as GameObject;
            if (_isotherHero)
            {
                _haveFlag.gameObject.SetActive(false);
            }
        }
    }
}
