/*
 * Shows one selectable buff skill and sends the player's pick to the manager for the current mode.
 * Awake caches the child widgets, and Init fills them from a skill definition and records the mode
 * byte. The click handler, attached in OnEnable, uses that mode to choose between the snow zone
 * request and the sand green request. In the sand green mode, a pick is refused once two buffs are
 * held.
 */
using System;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;


namespace Dalnoro.Module
{
	public class SnowZoneBuffSelectItem : IGameHotFixItemInterface
	{
		private IconLoad _icon;
		private UILabel _nameLabel;
		private UILabel _desLabel;
		private UILabel _levelLabel;
		private UISprite _camp;
		public SkillDefinition skillDef;
		public uint skillId;

		/// <summary>
		/// Raised with the clicked skill id, instead of sending a request, when the sand green buff
		/// list already holds two or more entries.
		/// </summary>
		public Action<uint> OnBuffMaxCallback;

		private byte _uiType;

		public override void Awake()
		{
			_icon = base.transform.Find("Icon").AddComponent<IconLoad>();
			_nameLabel = base.transform.Find("NameLabel").GetComponent<UILabel>();
			_desLabel = base.transform.Find("DesLabel").GetComponent<UILabel>();
			_camp = base.transform.Find("Camp").GetComponent<UISprite>();
			_levelLabel = base.transform.Find("levelLabel").GetComponent<UILabel>();
		}

		/// <summary>
		/// With a null skillDef nothing is drawn, but the mode and ids are still stored, so a click
		/// still sends skillId.
		/// </summary>
		public void Init(SkillDefinition skillDef, uint skillId, byte uiType, int lastTurn)
		{
			this._uiType = uiType;
			this.skillDef = skillDef;
			this.skillId = skillId;
			if (skillDef != null)
			{
				_icon.Init("Icon/Skill", skillDef.iconId);
				// The hover tip stays registered until OnDisable removes it.
				TipsManager.Register(TipsTriggerType.ON_HOVER, 
					"SkillTipsSkin", _icon.gameObject, 2, skillDef);
				SkillDesDefintion skillDesDefintion = SkillDesDefined.GetInstance().GetSkillDesDefintion(skillDef.id);
				if (skillDesDefintion != null)
				{
					this._nameLabel.text = skillDesDefintion.name;
					this._desLabel.text = skillDesDefintion.des;
					_camp.gameObject.SetActive(true);
					this._camp.spriteName = UIUtil.GetCommonIconCamp(skillDesDefintion.camp);
				}
				// The level label holds a battle count. It is hidden in snow mode; otherwise
				// lastTurn is formatted into localized text, so 3 shows a count of 3.
				if (uiType == SnowZonePanel.ModeType_Snow)
				{
					_levelLabel.gameObject.SetActive(false);
				}
				else
				{
					_levelLabel.gameObject.SetActive(true);
					_levelLabel.text = string.Format(LangDefined.GetText("{0}次战斗"), lastTurn);
				}
			}
		}

		private void OnSelectClick(GameObject go)
		{
			if (this._uiType == SnowZonePanel.ModeType_Snow)
			{
				SnowZoneManager.ReqSetRandom(3, this.skillId);
			}
			else
			{
				if (SandGreenManager.buffList.Count >= 2)
				{
					OnBuffMaxCallback?.Invoke(this.skillId);
					return;
				}
				SandGreenManager.ReqSetRandom(3, this.skillId, 0);
			}
		}

		public override void OnDisable()
		{
			// Removing the handler here pairs with the add in OnEnable, so an item that is
			// re-enabled does not stack click handlers.
			UIEventListener.Get(gameObject).onClick -= OnSelectClick;
			TipsManager.UnRegister(this._icon.gameObject);
		}

		public override void OnEnable()
		{
			UIEventListener.Get(gameObject).onClick += OnSelectClick;
		}

		public override void OnDestory() { }

		public override void Start() { }
	}
}
