/*
 * Shows one farm slot in one of three states chosen by Init: locked with an unlock-level label,
 * empty with the add marker, or showing a model. FarmPlantPanel wraps each child of its container
 * in this class and sets id to the slot number.
 */
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FarmPlantItem : IGameHotFixItemInterface
    {
        private UIUnitResView _resView;
        private UILabel _lockLvLabel;
        private GameObject _add;
        public uint id = 0;

        public override void Awake()
        {
            _resView = transform.Find("ModelView").AddComponent<UIUnitResView>();
            _lockLvLabel = transform.Find("LockLvLabel").GetComponent<UILabel>();
            
            _add=transform.Find("Add").gameObject;
        }

        /// <summary>
        /// A nonzero lockLv takes priority over id, so the slot shows only the level text.
        /// Otherwise id 0 shows the add marker, and any other id is loaded as a model into the
        /// view.
        /// </summary>
        public void Init(uint lockLv, uint id)
        {
            if (lockLv == 0)
            {
                if (id == 0)
                {
                    _resView.Clear();
                    _lockLvLabel.gameObject.SetActive(false);
                    _add.SetActive(true);
                }
                else
                {
                    _add.SetActive(false);
                    _lockLvLabel.gameObject.SetActive(false);
                    _resView.Init(id,100);
                }
            }
            else
            {
                _resView.Clear();
                _add.SetActive(false);
                _lockLvLabel.gameObject.SetActive(true);
                _lockLvLabel.text = string.Format(Defined.LangDefined.GetText("Lv{0}解锁"), lockLv);
            }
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
