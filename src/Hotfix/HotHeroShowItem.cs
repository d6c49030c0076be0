/*
 * Patches HeroShowItem.Awake so that, after the original setup, its private HeroCard is resized to
 * the width and height of the UIWidget on the same transform.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroShowItem))]
    class HotHeroShowItem
    {
        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(HeroShowItem source)
        {
            __Hotfix_Awake.Invoke(source);
            HeroCard card = ClassPrivateTool.GetPrivateField(source, "card", null) as HeroCard;
            UIWidget widget = source.transform.GetComponent<UIWidget>();
            // The size is taken once, at Awake, so later widget resizes do not reach the card
            // through this code.
            card.SetSize(widget.width, widget.height, true);
        }
    }
}
