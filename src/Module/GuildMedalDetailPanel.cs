/*
 * Detail popup for one guild medal, passed in as a GuildMedalDetailInfo. It shows the medal's
 * icon, name and up to three attributes, plus its validity time when the guild holds it unlocked.
 * Init must receive a GuildMedalDetailInfo, because RefreshUI reads _info.def without a null
 * check. Tapping outside does not close the popup; the confirm button runs the optional callback
 * and then hides the panel through UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildMedalDetailPanel : IGameHotFixPanelInterface
    {
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UILabel _timeLabel;
        private List<UILabel> _attrNameLabels = new List<UILabel>();
        private List<UILabel> _attrValueLabels = new List<UILabel>();
        private GuildMedalDetailInfo _info;
        private GameObject _confirmButton;

        public override void Awake()
        {
            maskClickClose = false;
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            // Exactly three slots, AttrLabel0 to AttrLabel2, so any attribute past the third is
            // not displayed.
            for (int i = 0; i < 3; i++)
            {
                _attrValueLabels.Add(transform.Find("AttrLabel" + i).GetComponent<UILabel>());
                _attrNameLabels.Add(transform.Find("AttrLabel" + i + "/Label").GetComponent<UILabel>());
            }

            _confirmButton = transform.Find("ConfirmButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as GuildMedalDetailInfo;
            RefreshUI();
        }

        private void RefreshUI()
        {
            _icon.Init("Icon/Guild", _info.def.resId);
            _nameLabel.text = _info.def.name;
            for (int i = 0; i < _attrValueLabels.Count; i++)
            {
                // A null attrType is tolerated here and simply hides every slot.
                if (_info.def.attrType != null && i < _info.def.attrType.Length)
                {
                    _attrValueLabels[i].gameObject.SetActive(true);
                    AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(_info.def.attrType[i]);
                    // attrValue is indexed in step with attrType and must be at least as long.
                    _attrValueLabels[i].text = AttributeDefined.GetInstance().GetShowValue(attrDef, _info.def.attrValue[i]);
                    _attrNameLabels[i].text = attrDef.typeName;
                }
                else
                {
                    _attrValueLabels[i].gameObject.SetActive(false);
                }
            }

            // The time is shown only when the guild has info for this medal id and it is not
            // locked. validTime is converted to server-local time and formatted as year.month.day
            // hour:minute:second.
            GuildIconInfo iconInfo = HotfixGuildManager.GetIconInfo(_info.def.id);
            if (iconInfo == null || iconInfo.IsLocked())
            {
                _timeLabel.gameObject.SetActive(false);
            }
            else
            {
                _timeLabel.gameObject.SetActive(true);
                _timeLabel.text = TimeUtil.ToServerLocalDateTime(iconInfo.validTime).ToString("yyyy.MM.dd HH:mm:ss");
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_confirmButton).onClick -= OnConfirmButtonClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_confirmButton).onClick += OnConfirmButtonClick;
        }

        private void OnConfirmButtonClick(GameObject go)
        {
            // The callback is optional and runs before the panel is hidden.
            if (_info.callback != null)
            {
                _info.callback();
            }

            UIManager.HideModule(HotfixUIModuleName.GuildMedalDetailPanel, true);
        }

        public override void Start()
        {
        }
    }
}
