/*
 * Replaces RecyclingCenterRenewalPanel's Renewal so that a renewal request for the panel's current
 * hero is sent only after the player confirms.
 */
using wxb;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(RecyclingCenterRenewalPanel))]
    [AutoInitAndRelease]
    class HotRecyclingCenterRenewalPanel
    {
      /// <summary>
      /// The hero is read once when the alert opens. Later changes to the panel's field do not
      /// affect the request.
      /// </summary>
      [ReplaceFunction]
      private static void Renewal(RecyclingCenterRenewalPanel source)
      {
          HeroInfo _heroInfo = source.GetPrivateField("_heroInfo") as HeroInfo;
          UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否重置该英雄?"), (o) => { HeroManager.ReqHeroRenewal(_heroInfo); },
              null, null, null, null);
      }
}
}
