/*
 * Replaces the level item's RefreshUI. It reads the name label, definition, line and model view
 * from private fields, sets the name, and applies the path status from HeroPathManager. That
 * status then drives both the line and the hero model.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using Object = UnityEngine.Object;

namespace Dalnoro.Hotfix
{
  [AutoInitAndRelease]
  [ReplaceType(typeof(HeroPathLevelItem))]
  class HotHeroPathLevelItem
  {
    [ReplaceFunction]
    static void RefreshUI(HeroPathLevelItem source)
    {
      var _nameLabel = source.GetPrivateField("_nameLabel") as UILabel;
      var _def = source.GetPrivateField("_def") as HeroPathDefinition;
      var _line = source.GetPrivateField("_line") as HeroPathLevelLine;
      var _normalModel = source.GetPrivateField("_normalModel") as UIModelView;

      _nameLabel.text = _def.name;
      var status = App.HeroPathManager.GetPathStatus(_def.id);
      source.ChangeStatus(status);

      var hero = source.CallPrivateMethod("GetShowHero") as App.HeroPathHeroInfo;

      // Statuses 1 and 3 play the line, 0 marks it passed, and any other value locks it.
      if (status == 1 || status == 3)
      {
        _line.Play();
      }
      else if (status == 0)
      {
        _line.Passed();
      }
      else
      {
        _line.Lock();
      }

      if (hero != null)
      {
        _normalModel.gameObject.SetActive(true);
        // Status 0 passes an empty animation name and grays the model, while every other status
        // uses idle. Both cases use size 70 and a sorting offset of 4.
        if (status == 0)
            _normalModel.InitNew(hero.info, 70, string.Empty);
        else
            _normalModel.InitNew(hero.info, 70, "idle");
        _normalModel.isSetGray = status == 0;
        _normalModel.sortingOrderOffset = 4;
      }
      else
      {
        // When GetShowHero returns null, the model view is hidden.
        _normalModel.gameObject.SetActive(false);
      }
    }
  }
}
