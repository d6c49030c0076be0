/*
 * Replaces TabAccountHint's Awake and Init; each runs the replaced method first and then adjusts
 * the result. Awake hides the private _saveBtn and moves _confirmBtn to x = 0, keeping its y and
 * z. Init appends a new line with a localized reminder to take a screenshot of the account and
 * password.
 */
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Module;
namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Qingame.Account.TabAccountHint))]
	internal class HotTabAccountHint
	{
		private static wxb.Hotfix __Hotfix_Awake;
		private static wxb.Hotfix __Hotfix_Init;
		[ReplaceFunction]
		private static void Awake(Qingame.Account.TabAccountHint source)
		{
			__Hotfix_Awake.Invoke(source);
			//隐藏保存按钮
			(ClassPrivateTool.GetPrivateField(source, "_saveBtn", null) as GameObject).SetActive(false);
			GameObject _confirmBtn = ClassPrivateTool.GetPrivateField(source, "_confirmBtn", null) as GameObject;
			Vector3 pos = _confirmBtn.transform.localPosition;
			pos.x = 0;
			_confirmBtn.transform.localPosition = pos;
		}
		[ReplaceFunction]
		public static void Init(Qingame.Account.TabAccountHint source, object data = null)
		{
			__Hotfix_Init.Invoke(source, data);
			UILabel _label = ClassPrivateTool.GetPrivateField(source, "_label", null) as UILabel;
			_label.text = _label.text + "\n" + LangDefined.GetText("请截图保存帐号密码，防止遗忘");
		}
	}
}
