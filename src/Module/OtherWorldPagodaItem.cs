/*
 * Draws one floor entry of the tower list. Init reads the LevelDefinition stored under the "def"
 * key of the row's data. RefreshUI shows the floor's name and one of three progress markers, and
 * selection only toggles the highlight.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    public class OtherWorldPagodaItem : IGameHotFixLoopItemInterface
    {
        UILabel _nameLabel;

        GameObject _now;

        GameObject _lock;

        GameObject _completeSprite;

        GameObject _select;

        HotfixCurrencyLoopBaseInfo
            _baseInfo;

        LevelDefinition _levelDef;
        /// <summary>
        /// Exposes the floor so the panel can pass it to the info group when this row is selected.
        /// </summary>
        public LevelDefinition levelDef { get { return _levelDef; } }

        public override void Awake()
        {
            Transform tra = gameObject.transform;

            _nameLabel = tra.Find("NameLabel").GetComponent<UILabel>();
            _now = tra.Find("Now").gameObject;
            _completeSprite = tra.Find("CompleteSprite").gameObject;
            _select = tra.Find("Select").gameObject;
            _lock = tra.Find("Lock").gameObject;
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            // Cleared first so that a reused row with no "def" entry does not keep the previous
            // floor.
            _levelDef = null;

            object o;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out o))
            {
                _levelDef = o as LevelDefinition;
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
            _select.SetActive(flag);
        }

        /// <summary>
        /// 滚动到可显示范围内首次调用
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="time"></param>
        public override void PlayStartTween(float delay, float time)
        {
            
        }

        public override void RefreshUI()
        {
            if (_levelDef != null)
            {
                // Floors with no name fall back to a localized label built from the level id.
                if (string.IsNullOrEmpty(_levelDef.name))
                {
                    _nameLabel.text = string.Format(LangDefined.GetText("第{0}层"), _levelDef.id);
                }
                else
                {
                    _nameLabel.text = _levelDef.name;
                }

                // The three markers split the floors by pagodaId. With pagodaId 3, levels 1 to 3
                // show complete, level 4 shows now and levels 5 and above show lock, so exactly
                // one marker is active per floor.
                _now.SetActive(OtherWorldManager.pagodaId + 1 == _levelDef.id);
                _completeSprite.SetActive(OtherWorldManager.pagodaId >= _levelDef.id);
                _lock.SetActive(OtherWorldManager.pagodaId + 1 < _levelDef.id);
            }
        }

        public override void Start()
        {
            
        }
    }
}
