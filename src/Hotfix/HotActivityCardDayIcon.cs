/*
 * Replaces ActivityCardDayIcon.RefreshUI. It gets the pooled CommonIcon through the private "icon"
 * field, makes it draggable inside scroll views, shows the award, and writes the icon back so the
 * next refresh reuses it. The award count is shown only when def.day is 0; other days show the
 * icon with count 0.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Utils;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Activity;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityCardDayIcon))]
    class HotActivityCardDayIcon
    {
        [ReplaceFunction]
        public static void RefreshUI(ActivityCardDayIcon source)
        {
            var icon = source.GetPrivateField("icon") as Dalnoro.App.UI.CommonIcon;

            icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.gameObject, icon);
            icon.SetSize(85, 85);
            // The drag component is added only when missing, so repeated refreshes do not stack
            // copies.
            if (icon.GetComponent<UIDragScrollView>() == null)
                icon.transform.AddComponent<UIDragScrollView>();
            if (source.Info.def.day == 0)
            {
                UIUtil.UpdateIconShow(icon, source.Info.award.id, source.Info.award.type, source.Info.award.count, false, icon.gameObject, TipsTriggerType.drag, (byte)IconBgSize.size85X85);
            }else
            {
                UIUtil.UpdateIconShow(icon, source.Info.award.id, source.Info.award.type, 0, false, icon.gameObject, TipsTriggerType.drag, (byte)IconBgSize.size85X85);
            }
            
            icon.isTrigger = true;
            source.SetPrivateField("icon", icon);
            (source.GetPrivateField("_label") as UILabel).text = string.Format(LangDefined.GetText("累计{0}天获得"), source.Info.def.day);
        }
    }
}
