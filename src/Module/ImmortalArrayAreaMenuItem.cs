/*
 * A menu entry for one area in a scrolling list, labelled from the uid of the info it is given.
 */
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.Util;
using Dalnoro.Defined;
using Extension = hot.Extension;
using Object = System.Object;
using Dalnoro.App;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Qingame;

namespace Dalnoro.Module
{
    public class ImmortalArrayAreaMenuItem : IGameHotFixLoopItemInterface
    {
        private UILabel label;
        public HotfixCurrencyLoopBaseInfo _info;

        public override void Awake()
        {
            label = gameObject.GetComponent<UILabel>();
        }
        
        /// <summary>
        /// Expects a HotfixCurrencyLoopBaseInfo and keeps it in _info. The object is renamed to the
        /// uid and the label shows uid + 1 through the format text, so uid 0 displays as 1.
        /// </summary>
        public override void Init(object obj)
        {
            var info =obj as HotfixCurrencyLoopBaseInfo;
            _info = info;
            gameObject.name = info.uid.ToString();
            label.text = string.Format("战区{0}", info.uid+1);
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

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
        }

        public override void Start()
        {

        }
    }
}
