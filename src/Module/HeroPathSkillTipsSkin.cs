/*
 * Tip showing the name and description of a hero path support entry, with a background that grows
 * or shrinks with the description. Awake caches the starting heights, Init takes the entry and
 * calls RefreshUI, and RefreshUI resizes the background and re-anchors the widgets under it.
 */
using Qingame;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class HeroPathSkillTipsSkin : IGameHotFixTipsSkinInterface
    {
        public enum TipsTriggerType : byte { TYPE_HERO_SKILL = 2 }

        public HeroPathSupportDefinition Info;
        private UIWidget bg;
        private UILabel nameLabel;
        private UILabel desLabel;

        private int initDesHeight;
        private int initBgHeight;

        private UIWidget[] uIWidgets;

        public override void Awake()
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

            // Baseline heights; RefreshUI adds the description's change in height to the starting
            // background height, so Awake must run before Init.
            initDesHeight = desLabel.height;
            initBgHeight = bg.height;

            // Includes bg itself and every widget below it, so all of them can be re-anchored
            // after a resize.
            uIWidgets = bg.GetComponentsInChildren<UIWidget>();
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            Info = obj as HeroPathSupportDefinition;
            RefreshUI();
        }
        public override UIWidget InitBg()
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            return bg;
        }
        public override int GetWidth()
        {
            if (bg != null)
                return bg.width;
            return 0;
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


        private void RefreshUI()
        {
            // A null or non-matching obj makes Info null, and the labels keep whatever the
            // previous call wrote.
            if (Info != null)
            {
                nameLabel.text = Info.name;
                desLabel.text = Info.des;

                // Example: initial bg 200 and initial description 40; a description now 100 high
                // gives bg 260, and a shorter one shrinks bg the same way.
                bg.height = initBgHeight + desLabel.height - initDesHeight;
                for (int i = 0; i < uIWidgets.Length; ++i)
                {
                    // Re-anchors each cached widget so that anything anchored to bg follows its
                    // new height.
                    uIWidgets[i].ResetAndUpdateAnchors();
                }
            }
        }
    }
}
