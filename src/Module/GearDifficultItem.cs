/*
 * Draws one row of the difficulty list: its name, minimum recommended fight value, score bonus and
 * a selection marker. Init takes the GearDifficultDefinition stored under "def" in the row's info,
 * which GearDifficultPanel fills. RefreshUI writes the labels and shows the marker only when
 * GearDifficultPanel.id matches this row's id. The row's id is 0 while it has no definition.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public  class GearDifficultItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _fightLabel;
        private UILabel _scoreLabel;
        private GameObject _select;

        public HotfixCurrencyLoopBaseInfo baseInfo;
        GearDifficultDefinition _def;

        public uint id
        {
            get
            {
                if (_def != null) return _def.id;
                return 0;
            }
        }
        public override void Awake()
        {
            Transform tr = gameObject.transform;
            _nameLabel = tr.Find("NameLabel").GetComponent<UILabel>();
            _fightLabel = tr.Find("FightLabel").GetComponent<UILabel>();
            _scoreLabel = tr.Find("ScoreLabel").GetComponent<UILabel>();
            _select = tr.Find("Select").gameObject;
        }

        public override void Init(object obj)
        {
            // The definition is cleared first, so a reused row whose info lacks "def" draws
            // nothing, instead of the previous row's data.
            _def = null;
            baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            if (baseInfo.hotfixExtendedDict!=null && baseInfo.hotfixExtendedDict.TryGetValue("def",out object value))
            {
                _def = baseInfo.hotfixExtendedDict["def"] as GearDifficultDefinition;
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

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                _nameLabel.text = _def.name;
                _fightLabel.text = string.Format(LangDefined.GetText("最低推荐战力:{0}"),_def.minFight);
                // scoreAdd is scaled to a percentage, and "0.##" keeps up to two decimals.
                // Example: 0.15 shows as 15 and 0.125 shows as 12.5.
                _scoreLabel.text = string.Format(LangDefined.GetText("积分加成:{0}%"), (_def.scoreAdd*100).ToString("0.##"));
                _select.SetActive(GearDifficultPanel.id == _def.id);
            }
        }

        /// <summary>
        /// Finds name in attrAdd and returns the value at the same index in attrValueAdd. It
        /// returns 0 when the name is absent or that index is past the end of attrValueAdd.
        /// </summary>
        private float GetAdd(string name)
        {
            if (_def.attrAdd != null && _def.attrValueAdd!=null)
            {
                for (int i = 0; i < _def.attrAdd.Length; i++)
                {
                    if (_def.attrAdd[i] == name && i < _def.attrValueAdd.Length)
                    {
                        return _def.attrValueAdd[i];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Updates only the marker, without rewriting the labels.
        /// </summary>
        public void Select()
        {
            if (_def != null)
            {
                _select.SetActive(GearDifficultPanel.id == _def.id);
            }

        }

        public override void Start()
        {

        }
    }
}
