/*
 * Counts seconds down on a label and then hides a named UI module. Init shows the start value and
 * subscribes SecondsInvoke to Tick's seconds callback, removing it first so repeated Init calls
 * leave a single subscription. Each tick decrements the count and redraws the label. OnDisable and
 * OnDestory unsubscribe, so a hidden counter stops counting.
 */
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CountdownClosePanel : IGameHotFixItemInterface
    {
        private UILabel _countdownLabel;

        private string _panelName;

        private int _s;

        public override void Awake()
        {
            _countdownLabel = transform.GetComponent<UILabel>();
        }
        public void Init(string panelName,int s)
        {
            _panelName = panelName;

            _s = s;
            _countdownLabel.text = _s.ToString();

            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            
        }
        private void SecondsInvoke()
        {
            // The zero test runs before the decrement, so Init(3) shows 3, then 2, 1 and 0, and
            // the module hides on the tick after 0 is shown.
            if(_s == 0)
            {
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                if(!string.IsNullOrEmpty( _panelName))
                {
                    UIManager.HideModule(_panelName, true);
                }

            }

            _s -= 1;
            _countdownLabel.text = _s.ToString();

        }
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
