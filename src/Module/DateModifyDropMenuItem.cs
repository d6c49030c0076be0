/*
 * A single numbered row in a drop-down list. Awake must run first, because it finds the child
 * label that Init writes the number into. While the row is enabled, a click on it returns the
 * stored number through the callback. Calling Init again on a reused row replaces both the number
 * and the callback.
 */
using System;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class DateModifyDropMenuItem : IGameHotFixItemInterface
    {
        private Action<uint> ClickItemCallback;//点击某个item的回调
        private UILabel label;
        private uint _value;//对应item值

        public override void Awake()
        {
            label = transform.Find("label").GetComponent<UILabel>();
        }

        public void Init(uint value,Action<uint> clickCallback)
        {
            _value = value;
            ClickItemCallback = clickCallback;
            label.text=_value.ToString();
        }


        public override void Start()
        {

        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickSelf;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickSelf;
        }

        //点击某个item后
        private void OnClickSelf(GameObject go)
        {
            ClickItemCallback?.Invoke(_value);
        }
    }
}
