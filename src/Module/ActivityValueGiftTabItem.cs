/*
 * A tab entry for one activity in a value gift-bag tab list. Awake caches a name label under both
 * the normal and the selected sprite, caches the red point, and adds a ToggleButton. Init then
 * fills both labels and sets the red point from the notify handler. isSelect reads and writes the
 * toggle's state, so Awake must run before Init or isSelect is used.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using App2 = Dalnoro.App.Activity;
using App3 = Dalnoro.App.Notify;
namespace Dalnoro.Module
{
    public class ActivityValueGiftTabItem : IGameHotFixItemInterface
    {
        #region Inspector
        private UILabel _nameLabel1;
		private UILabel _nameLabel2;
		private ToggleButton _button;
		private GameObject _redPoint;
		#endregion

		/// <summary>
		/// Passes straight through to the ToggleButton added in Awake; _button is null until then.
		/// </summary>
		public bool isSelect {
			get {
				return _button.selected;
			}
			set {
				_button.selected = value;
			}
		}
		public App2.ActivityInfo _chooseInfo;
		public override void Awake() {
			_nameLabel1 = transform.Find("NormalSprite/NameLabel").GetComponent<UILabel>();
			_nameLabel2 = transform.Find("SelectSprite/NameLabel").GetComponent<UILabel>();
			_redPoint = transform.Find("RedPoint").gameObject;
			// The toggle is added at runtime rather than looked up, so each Awake call attaches a
			// new ToggleButton.
			_button = transform.AddComponent<ToggleButton>();
		}

		public void Init(App2.ActivityInfo activityInfo) {
			_chooseInfo = activityInfo;
			// Both labels get the same name, so the text stays the same when the selected and
			// normal sprites swap.
			_nameLabel1.text = activityInfo.definition.name;
			_nameLabel2.text = activityInfo.definition.name;
			// Red-point visibility is evaluated only here; it does not update until Init is called
			// again.
			_redPoint.SetActive(App3.ActivityValueGiftbagNotifyHandler.IsTabRedPointShow(activityInfo.id));
		}

        public override void OnDestory() {
            
        }

        public override void OnDisable() {
            
        }

        public override void OnEnable() {
            
        }

        public override void Start() {
            
        }
    }
}
