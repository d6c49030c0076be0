/*
 * A reusable rename dialog set up by OpenChangeNamePanelParm. Init sets the title (a default when
 * titleName is empty), the length hint, the input's character limit, its starting value and its
 * placeholder. OK trims the input, runs LimitHeroName, and only a valid name reaches
 * OnClickConfirm. The panel never closes itself.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{

	public class OpenChangeNamePanelParm {
		public string titleName;// 标题文本
		public string defaultName;// 默认文本
		public string text;// 原本文本 增加一个原本文本判定。
		/// <summary>
		/// Receives the trimmed, valid name; if it is null, confirming does nothing.
		/// </summary>
		public System.Action<string> OnClickConfirm;
		/// <summary>
		/// Used both as the input's character limit and as the upper bound in validation.
		/// </summary>
		public int max;// 名字长度上限
	}
	public class ChangeNamePanel : IGameHotFixPanelInterface
	{
		private UILabel _titleLabel;
		private UIInput _inputLabel;
		private GameObject _okButton;
		private OpenChangeNamePanelParm _parm;
		private UILabel _countLabel;

		public override void Awake()
		{
			_titleLabel = transform.Find("Title (1)/TitleLabel (1)").GetComponent<UILabel>();

			_inputLabel = transform.Find("InputLabel").GetComponent<UIInput>();
			_okButton = transform.Find("OkButton").gameObject;
			_countLabel = transform.Find("limitCountLabel").GetComponent<UILabel>();
		}

		public override void Init(object obj, bool isResume)
		{
			// obj must be an OpenChangeNamePanelParm, because _parm is dereferenced right away.
			_parm = obj as OpenChangeNamePanelParm;
			if (string.IsNullOrEmpty(_parm.titleName))
			{
				_titleLabel.text = LangDefined.GetText("名称修改");
			}
			else
			{
				_titleLabel.text = _parm.titleName;
			}
			_countLabel.text = string.Format(LangDefined.GetText("自定义名称上限{0}个字"), _parm.max);
			_countLabel.gameObject.SetActive(true);
			InitInput();
		}

		private void InitInput()
		{
			_inputLabel.characterLimit = _parm.max;
			_inputLabel.value = _parm.text;
			_inputLabel.defaultText = _parm.defaultName;
		}


		public override void OnClose(GameObject button = null)
		{
		}

		public override void Start()
		{
		}

		public override void OnDestory()
		{
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_okButton).onClick += OnOkClick;
		}

		public override void OnDisable()
		{
			UIEventListener.Get(_okButton).onClick -= OnOkClick;

		}



		private void OnOkClick(GameObject go)
		{
			// Outer spaces are trimmed here; a space inside the name is rejected later.
			string newName = _inputLabel.value.Trim();
			if (!LimitHeroName(newName))
			{
				return;
			}
			_parm.OnClickConfirm?.Invoke(newName);
		}

		/// <summary>
		/// Runs the checks in order, and the first one that fails shows its tip and returns false.
		/// For example, with max 6 a 7-character name that differs from the original fails the
		/// length check, with a tip quoting 1 and 6.
		/// </summary>
		public bool LimitHeroName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("名字不能为空"));
				return false;
			}
			else if (name == _parm.text)// 没有修改 原名 判定。
			{
				UIManager.ShowFloatTips(LangDefined.GetText("和原来的名字相同"));
				return false;
			}
			else if (name.Length < 1 || name.Length >_parm.max)
			{
				Dalnoro.App.UI.UIManager.ShowFloatTips(string.Format(LangDefined.GetText("名字不能少于{0}个字或超过{1}个字"), 1, _parm.max));
				return false;
			}
			else if (!Qingame.Utils.RegexUtil.IsLegalText(name))
			{
				Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("不能使用特殊字符"));
				return false;
			}
			else if (!ForbiddenDefined.GetInstance().IsSafeText(name) || name.Contains(" "))
			{
				Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("使用了非法字符"));
				return false;
			}

			return true;
		}
	}
}
