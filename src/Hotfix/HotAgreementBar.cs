/*
 * Extends AgreementBar's enable and disable handling. After the replaced original runs, it wires
 * clicks for the age-notice sprite and the agreement and privacy buttons, and subscribes to login
 * completion to set the account button's visibility. The enabled bar is kept in a static field
 * that is cleared on disable, so the login callback only touches a live bar. OnDisable removes the
 * subscriptions that OnEnable adds.
 */
using UnityEngine;
using wxb;
using Dalnoro.Channel;
using Dalnoro.App.Login;
using Dalnoro.App.Version;
using Dalnoro.App.UI;
using Dalnoro.App.Prefs;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AgreementBar))]
    class HotAgreementBar
    {
        /// <summary>
        /// The bar enabled most recently; null while none is enabled.
        /// </summary>
        static AgreementBar _agreementBar;

        /// <summary>
        /// Handle used to run the replaced OnEnable before the extra wiring.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnEnable;
        [ReplaceFunction]
        static void OnEnable(AgreementBar agreementBar)
        {
			__Hotfix_OnEnable.Invoke(agreementBar);

			_agreementBar = agreementBar;

			LoginManager.OnComplete += OnGameLoginComplete;

			Transform gameAgeButton = agreementBar.transform.Find("Sprite");
			if (gameAgeButton != null)
			{
				// A 90 by 90 BoxCollider is added only when missing, so the sprite can receive
				// NGUI click events.
				if (gameAgeButton.GetComponent<BoxCollider>() == null)
				{
					BoxCollider bc = gameAgeButton.AddComponent<BoxCollider>();
					bc.isTrigger = false;
					bc.size = new Vector3(90, 90, 1f);
				}

				// Removing before adding keeps repeated enables from stacking the same handler.
				UIEventListener.Get(gameAgeButton.gameObject).onClick -= OnGameAgeClick;
				UIEventListener.Get(gameAgeButton.gameObject).onClick += OnGameAgeClick;
			}

			Transform userAgreementButton = agreementBar.transform.Find("GridContainer/AgreementButton");
			if (userAgreementButton != null)
			{
                // Plain assignment replaces every other click handler on this button, unlike the
                // += used for the other buttons.
                UIEventListener.Get(userAgreementButton.gameObject).onClick = OnUserAgreementClick1;
			}

			Transform privacyPolicyButton = agreementBar.transform.Find("GridContainer/PrivacyPolicyButton");
			if (privacyPolicyButton != null)
			{
				UIEventListener.Get(privacyPolicyButton.gameObject).onClick += OnUserAgreementClick2;
			}

			// The grid is repositioned after the buttons are wired so its layout is recomputed.
			agreementBar.transform.Find("GridContainer").GetComponentInParent<UIGrid>().Reposition();
		}

		/// <summary>
		/// Reads the private _accountButton by reflection. For internal logins it is always shown;
		/// otherwise it is hidden when closeSwitchAccount is true.
		/// </summary>
		static void OnGameLoginComplete()
		{
            if (_agreementBar != null)
			{
				GameObject _accountButton = ClassPrivateTool.GetPrivateField(_agreementBar, "_accountButton") as GameObject;
				if(ChannelLoginType.IsInternalLogin(ChannelManager.loginType))
				{
					_accountButton.gameObject.SetActive(true);
				}
				else
				{
					_accountButton.SetActive(VersionManager.closeSwitchAccount == false);
				}
                _agreementBar.transform.Find("GridContainer").GetComponentInParent<UIGrid>().Reposition();

			}
        }

		static wxb.Hotfix __Hotfix_OnDisable;
		[ReplaceFunction]
        static void OnDisable(AgreementBar agreementBar)
        {
			// The original OnDisable runs first, then the handlers and the static reference are
			// released.
			__Hotfix_OnDisable.Invoke(agreementBar);

			LoginManager.OnComplete -= OnGameLoginComplete;

            _agreementBar = null;

			Transform gameAgeButton = agreementBar.transform.Find("Sprite");
			if (gameAgeButton != null)
			{
				UIEventListener.Get(gameAgeButton.gameObject).onClick -= OnGameAgeClick;
			}

			Transform userAgreementButton = agreementBar.transform.Find("GridContainer/AgreementButton");
			if (userAgreementButton != null)
			{
                UIEventListener.Get(userAgreementButton.gameObject).onClick -= OnUserAgreementClick1;
			}

			Transform privacyPolicyButton = agreementBar.transform.Find("GridContainer/PrivacyPolicyButton");
			if (privacyPolicyButton != null)
			{
				UIEventListener.Get(privacyPolicyButton.gameObject).onClick -= OnUserAgreementClick2;
			}
		}

        /// <summary>
        /// On the "org" platform it first resets the App.UserAgreement2 preference to false, then
        /// dispatches OnChanged for the bar.
        /// </summary>
        [ReplaceFunction]
        static void OnAccountClick(AgreementBar agreementBar, GameObject go)
        {
            if (OperatePlatform.GetCurrent() == ("org"))
            {
                PrefsManager.SetBool("App.UserAgreement2", false);
            }
            UIManager.DispatchEvent(agreementBar, "OnChanged");
        }


        static void OnUserAgreementClick1(GameObject go)
        {
            Application.OpenURL(UserAgreementUpdatePanel.agreementUrl1);
        }

		static void OnUserAgreementClick2(GameObject go)
		{
			Application.OpenURL(UserAgreementUpdatePanel.agreementUrl2);
		}

		/// <summary>
		/// Shows the age-suitability notice in DesPanel, passing title and body as a two-element
		/// string array.
		/// </summary>
		static void OnGameAgeClick(GameObject go)
		{
			var titleText = LangDefined.GetText("适龄提醒");
			var desText = LangDefined.GetText("1.本游戏是一款玩法简单、轻松休闲的放置类卡牌收集游戏，适用于年满16周岁及以上的用户，建议未成年人在家长的监护下使用本游戏产品。\n2.本游戏基于架空历史背景，用轻松诙谐的手法讲述另一个世界里发生的一件件小故事。游戏画面为近卡通风格。游戏玩法基于养成收集、副本探索展开，不需要投入太多的时间、金钱和精力，有丰富的音效来烘托游戏氛围。\n3.本游戏中有用户实名认证系统，认证为未成年的用户将受到以下游戏限制:\n未满8周岁的用户不能充值; 8周岁以上未满16周岁的未成年用户，单次充值金额不得超过50元人民币,每月充值金额累计不得超过200元人民币; 16周岁以上的未成年用户，单次充值金额不得超过100元人民币，每月充值金额累计不得超过400元人民币。\n游戏仅会在周五、周六、周日和法定节假日的20时至21时，向未成年人提供1小时游戏服务。\n4.本游戏以角色养成为主题，氛围轻松，可以寓教于乐中帮助玩家了解一些平时不关注的小知识。游戏玩法简单，画面精美，能够带给玩家积极愉悦的情绪体验,放松心情，从而提高自信心与创造力。");

			UIManager.ShowModule("DesPanel", new string[] {titleText, desText});
        }
    }
}
