/*
 * Shows one hero as a 3D model beside its profile group, filled from a HeroInfo passed to Init.
 * Awake attaches a UIModelView to the heroModel child and a hotfix HeroIntroductionCommonGroup to
 * _CommonGroupGo, so Awake must run before Init.
 */
using UnityEngine;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class HeroSampleIntrudePanel : IGameHotFixPanelInterface
    {
        UIModelView heroModel;//对战模型界面
        HeroIntroductionCommonGroup infoGroup;//个人资料界面

        public override void Awake()
        {
            // Clicks on the panel mask do not close this panel.
            maskClickClose = false;

            this.heroModel = transform.Find("heroModel").gameObject.AddComponent<UIModelView>();

            this.infoGroup = transform.Find("_CommonGroupGo").AddHotfixItemComponent<HeroIntroductionCommonGroup>();     
        }

        public override void Init(object obj = null, bool isResume = false)
        {

            // Any other argument, including null, leaves the model and the profile as they were.
            if (obj is HeroInfo)
            {
                HeroInfo heroInfo = obj as HeroInfo;
                // The model starts in its idle animation, and the profile group is filled from the
                // same hero's unitId.
                heroModel.InitNew(heroInfo, 70f, "idle");
                this.infoGroup.Init(heroInfo.unitId);
            }
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            
            
        }

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {
        }
    }
}
