/*
 * Shows the player's current skin model in one six-throne slot and marks the slot's toggle as
 * selected. Awake caches the model view it adds under the "_model" child and the toggle on the
 * same object. Init must run after Awake. It reads the model id from HotfixUserManager on every
 * call, so calling it again refreshes the model.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.Hotfix;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class SixThroneShowItemLite : IGameHotFixItemInterface
    {
        int _pos = 0;

        ToggleButton toggleButton;
        uint _roleId = 0;
        public UIUnitResView modelShow;

        public override void Awake()
        {
            modelShow = transform.Find("_model").AddComponent<UIUnitResView>();
            toggleButton = transform.GetComponent<ToggleButton>();
        }

        public void Init()
        {
            toggleButton.selected = true;
            uint modelId = HotfixUserManager.modelId;
            // A model id of zero and an id with no skin definition both clear the view, so a model
            // from an earlier call is not left on screen. The sorting offset of 2 is assigned
            // before the model view is initialised with the definition's model id.
            if (modelId > 0)
            {
                SkinDefinition definition = SkinDefined.GetInstance().GetDefinition(modelId);
                if (definition != null)
                {
                    modelShow.sortingOrderOffset = 2;
                    modelShow.Init(definition.modelId, 70);
                }
                else
                {
                    modelShow.Clear();
                }
            }
            else
            {
                modelShow.Clear();
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
