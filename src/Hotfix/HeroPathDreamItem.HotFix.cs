/*
 * Replaces the item's ChangeStatus. It reads six sprite and name GameObjects and an open animation
 * from the item's private fields by name, then turns each object on or off for status codes 0 to
 * 3. Statuses 1 and 3 also depend on whether the open animation field is set.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using Object = UnityEngine.Object;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.Hotfix
{
  [AutoInitAndRelease]
  [ReplaceType(typeof(HeroPathDreamItem))]
  class HotHeroPathDreamItem
  {
    [ReplaceFunction]
    public static void ChangeStatus(HeroPathDreamItem source, byte status)
    {
      var _fightSprite = source.GetPrivateField("_fightSprite") as GameObject;
      var _nameFightObj = source.GetPrivateField("_nameFightObj") as GameObject;
      var _passSprite = source.GetPrivateField("_passSprite") as GameObject;
      var _namePassObj = source.GetPrivateField("_namePassObj") as GameObject;
      var _lockSprite = source.GetPrivateField("_lockSprite") as GameObject;
      var _nameLockObj = source.GetPrivateField("_nameLockObj") as GameObject;

      // A null animation here does not stop the method; for statuses 1 and 3 it only decides
      // whether the lock pair is hidden.
      var _animationOpen = source.GetPrivateField("_animationOpen") as HeroPathItemAnimation;

      // Status 1 shows the fight sprite and name and hides the pass pair. The lock pair is shown
      // only while an open animation exists.
      if (status == 1)
      {
        _fightSprite.SetActive(true);
        _nameFightObj.SetActive(true);
        _passSprite.SetActive(false);
        _namePassObj.SetActive(false);

        if (_animationOpen != null)
        {
          _lockSprite.SetActive(true);
          _nameLockObj.SetActive(true);
        }
        else
        {
          _lockSprite.SetActive(false);
          _nameLockObj.SetActive(false);
        }
      }
      else if (status == 2)
      {
        _fightSprite.SetActive(true);
        _nameFightObj.SetActive(false);
        _passSprite.SetActive(false);
        _namePassObj.SetActive(false);
        _lockSprite.SetActive(true);
        _nameLockObj.SetActive(true);
      }
      else if (status == 0)
      {
        _fightSprite.SetActive(true);
        _nameFightObj.SetActive(false);
        _passSprite.SetActive(true);
        _namePassObj.SetActive(true);
        _lockSprite.SetActive(false);
        _nameLockObj.SetActive(false);
      }
      else if (status == 3)
      {
        _fightSprite.SetActive(true);
        _nameFightObj.SetActive(true);
        _passSprite.SetActive(false);
        _namePassObj.SetActive(false);

        if (_animationOpen != null)
        {
          _lockSprite.SetActive(true);
          _nameLockObj.SetActive(true);
        }
        else
        {
          _lockSprite.SetActive(false);
          _nameLockObj.SetActive(false);
        }
      }
    }
  }
}
