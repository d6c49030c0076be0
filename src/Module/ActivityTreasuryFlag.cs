/*
 * Animates one reward flag in a ring of allNum flags. Init stores the flag's slot index and
 * definition and shows the first award on a pooled icon. PlayTween slides the flag one Spacing
 * step left or right and scales it by its circular distance from the selected slot. The selected
 * flag instead tweens to the local origin at full scale. Stop freezes both tweens at the current
 * transform. The icon returns to the pool in OnDisable and is fetched again on the next Init.
 */
using UnityEngine;

using Dalnoro.Defined;
using Dalnoro.App.UI;

using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class ActivityTreasuryFlag : IGameHotFixItemInterface
    {
        public int index;
        public int allNum = 3;

        private TweenPosition _tweenPosition;
        private TweenScale _tweenScale;

        private CommonIcon _icon;

        private ActivityTreasuryDefinition _def;

        public override void Awake()
        {
            // Both tweens are disabled at start so nothing plays until PlayTween.
            _tweenPosition = transform.GetComponent<TweenPosition>();
            _tweenPosition.enabled = false;

            _tweenScale = transform.GetComponent<TweenScale>();
            _tweenScale.enabled = false;

        }

        public void Init(int index, ActivityTreasuryDefinition def)
        {
            this.index = index;
            _def = def;

            RefreshItem();
        }

        private void RefreshItem()
        {
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
            }

            if (_def.get.list.Count > 0)
            {
                AwardInfoDefinition info = _def.get.list[0];

                UIUtil.UpdateIconShow(_icon, info.id, info.type, info.count, false, _icon.gameObject, TipsTriggerType.Press,2);
            }
        }

        /// <summary>
        /// Setting from and to to the current transform means re-enabling either tween leaves the
        /// flag where it is.
        /// </summary>
        public void Stop()
        {
            _tweenPosition.enabled = false;
            _tweenScale.enabled = false;

            _tweenPosition.from = _tweenPosition.transform.localPosition;
            _tweenScale.from = _tweenPosition.transform.localScale;

            _tweenPosition.to = _tweenPosition.transform.localPosition;
            _tweenScale.to = _tweenPosition.transform.localScale;
        }

        public void PlayTween(float duration, int selectIndex, bool isLeft)
        {
            _tweenPosition.enabled = false;
            _tweenScale.enabled = false;

            _tweenPosition.duration = duration;
            _tweenScale.duration = duration;

            // Integer division gives half the ring size; with allNum 3 it is 1, with 5 it is 2.
            int full = allNum / 2;

            _tweenPosition.from = _tweenPosition.transform.localPosition;
            _tweenScale.from = _tweenPosition.transform.localScale;

            // Distance is measured around the ring. With allNum 3, selectIndex 0 and index 2, abs
            // starts at 2, exceeds 1 and becomes 1, so scale is 0.5. With allNum 5, selectIndex 0
            // and index 3, abs becomes 2, so scale is 0.25.
            int abs = Mathf.Abs(selectIndex - index);
            if (abs > full)
            {
                abs = allNum - abs;
            }

            if (isLeft)
            {
                if (selectIndex == index)
                {
                    // The selected flag always targets the origin at scale 1, whatever the
                    // direction.
                    _tweenPosition.to = Vector3.zero;
                    _tweenScale.to = Vector3.one;
                }
                else
                {
                    _tweenPosition.to = _tweenPosition.from - new Vector3(ActivityTreasuryPanel.Spacing, 0);

                    _tweenScale.to = new Vector3(0.5f / abs, 0.5f / abs, 1);
                }
            }
            else
            {
                if (selectIndex == index)
                {
                    _tweenPosition.to = Vector3.zero;
                    _tweenScale.to = Vector3.one;
                }
                else
                {
                    _tweenPosition.to = _tweenPosition.from + new Vector3(ActivityTreasuryPanel.Spacing, 0);

                    _tweenScale.to = new Vector3(0.5f / abs, 0.5f / abs, 1);
                }
            }

            // Resetting to the start applies the new from, to and duration before PlayForward, so
            // each call replays from the current pose.
            _tweenPosition.ResetToStart();
            _tweenScale.ResetToStart();

            _tweenPosition.PlayForward();
            _tweenScale.PlayForward();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            // The icon is released and nulled so RefreshItem takes a new one after re-enabling.
            GameObjectPoolManager.ManualDropToCache(_icon, true);
            _icon = null;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
