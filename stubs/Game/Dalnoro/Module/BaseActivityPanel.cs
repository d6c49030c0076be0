// Stand-in for the client's BaseActivityPanel: the base of the client's activity panels, holding the activity shown; BaseInit
// keeps the activity and sets up its hero model (SetHeroModel).
// Left empty: OnBgImgIdComplete, OnTitleImgIdComplete, OnImgIdComplete (drawing of the loaded textures); ResInit (the resources
// toolbar on screen: drawing, src's patch only moves it); SetHeroModel (the hero model on screen: drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class BaseActivityPanel : BasePanel
    {
        private Transform _resToolBar;
        private UIUnitResView _nullRes;
        private ActivityInfo _activityInfo;

        public ActivityInfo activityInfo;
        public BasePanel basePanel;

        public void BaseInit(ActivityInfo info)
        {
            activityInfo = info;
            _activityInfo = info;
            SetHeroModel();
        }

        // The activity shown: what the activity panel that holds it calls, and what opening it as a module with its activity
        // comes to.
        public virtual void Init(ActivityInfo info)
        {
            BaseInit(info);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            Init(obj as ActivityInfo);
        }

        private void OnBgImgIdComplete(Texture2D texture)
        {
        }

        private void OnTitleImgIdComplete(Texture2D texture)
        {
        }

        private void OnImgIdComplete(Texture2D texture)
        {
        }

        public void ResInit()
        {
        }

        public void SetHeroModel()
        {
        }
    }
}
