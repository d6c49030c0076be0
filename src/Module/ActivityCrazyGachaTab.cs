/*
 * A tab view for one sub-event that holds its definition and progress, shows the definition's
 * button text and toggles a selection marker. The panel calls Init to fill it and SetSelect to
 * mark it.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 疯狂扭蛋Tab		 
    /// </summary>
    public class ActivityCrazyGachaTab : Dalnoro.Hotfix.IGameHotFixItemInterface
    {

        private UILabel _nameLabel;
        private GameObject _select;

        private Defined.ActivityCrazyGachaDefinition _def;
        public Defined.ActivityCrazyGachaDefinition def { get{ return _def; } }
        private Dalnoro.App.Activity.ActivityCrazyGachaSubInfo _subInfo;
        /// <summary>
        /// Settable so the panel can swap in fresh progress without running Init again.
        /// </summary>
        public Dalnoro.App.Activity.ActivityCrazyGachaSubInfo subInfo { get { return _subInfo; }set { _subInfo = value; } }
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
        }

        /// <summary>
        /// Requires a non-null def, and always clears the selection marker.
        /// </summary>
        public void Init(Dalnoro.App.Activity.ActivityCrazyGachaSubInfo subInfo,Defined.ActivityCrazyGachaDefinition def)
        {

            _subInfo = subInfo;
            _def = def;
            _nameLabel.text =def.buttonDes;
            _select.SetActive(false);
        }
        public void SetSelect(bool isSelect)
        {
            _select.SetActive(isSelect);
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
    }
}
