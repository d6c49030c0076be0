/*
 * Replaces the dream panel's item click, OnEnable and OnDisable. While the panel is enabled, it is
 * held in a static field and a timeout of 20 re-arms itself as long as the rank subpanel is
 * active. On each tick the subpanel is initialised if RankManager holds no data for its rank type.
 * OnDisable clears the field and removes the timeout.
 */
using wxb;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Object = UnityEngine.Object;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.App.Rank;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
  [AutoInitAndRelease]
  [ReplaceType(typeof(HeroPathDreamPanel))]
  class HotHeroPathDreamPanel
  {
    private static HeroPathDreamPanel _panel;
    static wxb.Hotfix __Hotfix_OnDisable;
    static wxb.Hotfix __Hotfix_OnEnable;

    [ReplaceFunction]
    static void OnItemClick(HeroPathDreamPanel soruce, UnityEngine.GameObject go)
    {
      if (HeroPathDreamManager.opponentInfo != null)
      {
        // When IsTopLevel is true the index is 0, which shows a float tip and stops. Otherwise the
        // opponent panel opens with the stored opponent info.
        int index = HeroPathDreamManager.IsTopLevel() ? 0 : 1;
        if (index == 0)
        {
          App.UI.UIManager.ShowFloatTips(LangDefined.GetText("已通关!"), 1f);
          return;
        }

        App.UI.UIManager.ShowModule("HeroPathOpponentPanel", HeroPathDreamManager.opponentInfo);
      }
    }

    [ReplaceFunction]
    private static void OnDisable(HeroPathDreamPanel panel)
    {
      __Hotfix_OnDisable.Invoke(panel);

      _panel = null;
      Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
    }

    [ReplaceFunction]
    static void OnEnable(HeroPathDreamPanel panel)
    {
      __Hotfix_OnEnable.Invoke(panel);

      _panel = panel;
      // Removing before adding keeps a repeated enable from queuing a second timeout.
      Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
      Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, 20);
    }

    private static void TimeoutInvoke()
    {
      // This guards a tick that arrives after OnDisable has cleared the field.
      if (_panel == null)
        return;

      var _rankPanel = _panel.GetPrivateField("_rankPanel") as HeroPathDreamRankPanel;
      if (_rankPanel != null && _rankPanel.gameObject.activeInHierarchy)
      {
        if (!RankManager.HasRankListData(RankType.HERO_PATH_DREAM))
        {
          _rankPanel.Init();
        }

        // The timeout is re-armed only here, so polling stops for good once the rank subpanel is
        // missing or inactive.
        Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, 20);
      }
    }
  }
}
