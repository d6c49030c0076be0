/*
 * Shows a model under this item's GameObject. Awake builds a ModelLoader parented here with a
 * sorting order offset of 2, clears it and asks it for model 2. OnDisable clears the loader again.
 */
using Qingame;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class OfflineTimePanelModel : IGameHotFixItemInterface
    {
        private ModelLoader _loader;
        public override void Awake()
        {
            _loader = new ModelLoader();
            _loader.parent = this.transform.gameObject;
            _loader.sortingOrderOffset = 2;
            _loader.Clear();
            _loader.RefreshModel(2);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _loader.Clear();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
