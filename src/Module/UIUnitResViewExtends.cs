/*
 * Stores a gray flag for a unit resource view through a setter and a getter; every lifecycle hook
 * is empty.
 */
using UnityEngine;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public partial class UIUnitResViewExtends : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// -- Start
        private bool _gray = false;

        /// <summary>
        /// Only records the flag. Nothing in this class acts on it, so callers must read it back
        /// through GetGray.
        /// </summary>
        public void SetGray(bool v)
        {
            _gray = v;
        }


        public bool GetGray()
        {
            return _gray;
        }

        public override void Awake()
        {
            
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
        /// -- End
    }
}
