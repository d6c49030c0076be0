/*
 * One fight-event card with a name, description, icon, selection marker and the FanZhuan
 * animation. Init resets the scale, poses the animation at its first frame and clears the
 * selection. Show fills the labels, then either replays the animation or poses it at 0.533 seconds
 * and enlarges the card to 1.3.
 */
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Utils;
using Dalnoro.App.Property;

using Dalnoro.Defined;
using Dalnoro.Enums;

using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TaixuMirageFightEventItem : IGameHotFixItemInterface
    {
        public int index;
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private GameObject _select;
        private TaixuMirageEventDefinition _def;
        private Animation _anim;
        public override void Awake()
        {
            _anim = transform.GetComponent<Animation>();
            // The Animation is enabled only while Reset or Show poses or plays it, so it doesn't
            // advance between poses.
            _anim.enabled = false;
            _nameLabel = transform.Find("Des/NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("Des/DesLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
            _icon = transform.Find("Des/Icon").AddComponent<IconLoad>();
        }

        public void Init()
        {
            transform.localScale = Vector3.one;
            Reset();
            SetSelect(false);
        }

        public void Show(TaixuMirageEventDefinition def,bool isPlay)
        {
            _def = def;

            if (_def != null)
            {
                _nameLabel.text = _def.name;
                _desLabel.text = _def.des;
                _icon.Init(HotfixAssetChildPath.ThreeWorldEvent, _def.icon);

            }
            if (isPlay)
            {
                // No Play call is made here. The component is left enabled and the object is
                // deactivated and reactivated, so playback depends on how the Animation starts
                // when the object is enabled.
                _anim.enabled = true;
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
            }
            else
            {
                _anim.enabled = true;
                // Enabling the Animation briefly, sampling at a fixed time and disabling it again
                // poses the card without playback. Reset samples at time 0; this branch samples at
                // 0.533.
                var state = _anim["FanZhuan"];
                _anim.Play("FanZhuan");
                state.time = 0.533f;
                _anim.Sample();
                _anim.enabled = false;
                this.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            }
        }

        public void Reset()
        {
            _anim.enabled = true;
            var state = _anim["FanZhuan"];
            _anim.Play("FanZhuan");
            state.time = 0;
            _anim.Sample();
            _anim.enabled = false;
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

        public void SetSelect(bool v)
        {
            _select.SetActive(v);
        }
    }

}
