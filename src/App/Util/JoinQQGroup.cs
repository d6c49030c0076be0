/*
 * Opens a chat group invitation in a way that depends on the runtime platform. On Android it also
 * starts a short coroutine that shows a tip asking the user to check that the chat app is
 * installed, unless the game pauses first, which is taken to mean the app opened. The static
 * coroutine field links Join with OnGamePause.
 */
using System.Collections;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Misc;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Version;

namespace Dalnoro.App.Util
{
    public class JoinQQGroup
    {
        public static Coroutine coroutine;

        public static void Join()
        {
            var def = PlatSettingDefined.GetInstance();
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL(string.Format("mqqapi://card/show_pslcard?src_type=internal&version=1&uin={0}&key={1}&card_type=group&source=external&jump_from=webapi",
                    HotPlatSettingDefined.iosQQGroupUin, HotPlatSettingDefined.iosQQGroupKey));
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Removing before adding keeps a single subscription however often Join is called.
                SystemManager.OnGamePause -= OnGamePause;
                SystemManager.OnGamePause += OnGamePause;
                // Any pending tip is stopped, so only one coroutine runs at a time.
                if (coroutine != null)
                {
                    Tick.StopCoroutineInvoke(coroutine);
                    coroutine = null;
                }
                
                coroutine = Tick.StartCoroutineInvoke(StartCoroutineInvoke());
                Application.OpenURL("mqqopensdkapi://bizAgent/qm/qr?url=http%3A%2F%2Fqm.qq.com%2Fcgi-bin%2Fqm%2Fqr%3Ffrom%3Dapp%26p%3Dandroid%26jump_from%3Dwebapi%26k%3D" + HotPlatSettingDefined.andQQGroupKey);
            }
            else
            {
                Application.OpenURL(string.Format("https://qm.qq.com/cgi-bin/qm/qr?k={0}&jump_from=webapi", HotPlatSettingDefined.webQQGroupKey));
            }
            
        }

        private static IEnumerator StartCoroutineInvoke()
        {
            // Waits four frames so the opened app has time to pause the game before the tip
            // appears.
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("请确认你的设备上是否已安装QQ"), 1);
        }

        /// <summary>
        /// Cancels the pending tip and hides the tip panel in case it was already shown.
        /// </summary>
        private static void OnGamePause(bool obj)
        {
            if (coroutine != null)
            {
                Tick.StopCoroutineInvoke(coroutine);
                coroutine = null;
            }
            UIManager.HideModule("FloatTipsAlertPanel", true);
        }
    }
}
