/*
 * Enforces a weighted length limit on the nickname input and fills in random names. A character
 * from U+4E00 to U+9FA5 counts as 2 and any other as 1, measured against the input's
 * characterLimit. OnEnable finds the input, trims its current text to fit, and subscribes
 * OnChangeInput, which reverts any edit over the limit to the last accepted text held in
 * _recordStr; OnDisable unsubscribes. Init and OnRandomClick blank the name field and fill it from
 * HotUserManager.ReqToGetRandomNickName.
 */
using Dalnoro.App.Award;
using Dalnoro.App.Guide;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UserSetNickNamePanel))]
    class HotUserSetNickNamePanel
    {

        /// <summary>
        /// These fields are static, so they hold the input and last accepted text of the most
        /// recently enabled panel.
        /// </summary>
        static UIInput _inputField;
        static string _recordStr;
        static string curName;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnRandomClick;

        [ReplaceFunction()]
        public static new void OnEnable(UserSetNickNamePanel panel)
        {

            __Hotfix_OnEnable.Invoke(panel);
            _inputField = panel.transform.Find("InputLabel").GetComponent<UIInput>();

            CheckRecordStrVaild();
            // Subscribing after CheckRecordStrVaild means _recordStr is already set when
            // OnChangeInput first runs, and the trim itself happens before the handler is
            // attached.
            EventDelegate.Add(_inputField.onChange, OnChangeInput);
        }

        [ReplaceFunction()]
        public static new void OnDisable(UserSetNickNamePanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);
            // Uses the _inputField captured by the last OnEnable.
            EventDelegate.Remove(_inputField.onChange, OnChangeInput);
        }

        /// <summary>
        /// Cuts the text at the first character whose running weight reaches the limit and keeps
        /// only what came before it. With limit 6, "ab中文" weighs 1, 2, 4, 6, so the result is "ab中"
        /// with weight 4. Text that never reaches the limit is kept unchanged.
        /// </summary>
        public static void CheckRecordStrVaild()
        {
            _recordStr = _inputField.value;

            int length = 0;
            string resultStr = string.Empty;

            foreach (char c in _recordStr)
            {
                if (c >= 0x4E00 && c <= 0x9FA5)
                {
                    length += 2;
                }
                else
                {
                    length += 1;
                }

                ///大于等于限制的字节数
                if (length >= _inputField.characterLimit)
                {
                    _recordStr = resultStr;
                    _inputField.value = resultStr;
                    break;
                }
                resultStr += c;
            }
        }

        /// <summary>
        /// Accepts text whose total weight is at most the limit and remembers it; heavier text is
        /// replaced with the last accepted value. With limit 6, "中文字" weighs 6 and is kept, while
        /// "中文字a" weighs 7 and reverts.
        /// </summary>
        public static void OnChangeInput()
        {
            int length = 0;
            string realityInputText = _inputField.value;


            for (int i = 0; i < realityInputText.Length; i++)
            {
                if (realityInputText[i] >= 0x4E00 && realityInputText[i] <= 0x9FA5)
                {
                    length += 2;
                }
                else
                {
                    length += 1;
                }
            }


            if (length > _inputField.characterLimit)
            {
                _inputField.value = _recordStr;
            }
            else
            {
                _recordStr = _inputField.value;
            }
        }

        [ReplaceFunction()]
        public static new void Init(UserSetNickNamePanel panel, object obj = null, bool isResume = false)
        {
            // When the award times, the guide state and a change-name cost of zero or less all
            // match these checks, obj is forced to true so the panel fetches a random name as it
            // opens.
            if (AwardManager.GetTimes(6) == 0 && !GuideManager.IsGuideComplete(500, 1) && DiamondCostDefined.GetInstance().GetCost("changeName", 1) <= 0)
            {
                obj = true;
            }

            __Hotfix_Init.Invoke(panel, obj, isResume);

            if (obj is bool && (bool)obj)
            {
                UIInput _nameLabel = ClassPrivateTool.GetPrivateField(panel, "_nameLabel", null) as UIInput;
                curName = _nameLabel.value;
                // The field holds a single space while the request is pending and is replaced by
                // the server's name when the reply arrives; curName tracks that last value.
                _nameLabel.value = " ";
                HotUserManager.ReqToGetRandomNickName(delegate (string s)
                {
                    curName = s;
                    _nameLabel.value = s;
                });
            }
        }

        [ReplaceFunction]
        static void OnRandomClick(UserSetNickNamePanel panel, UnityEngine.GameObject go)
        {
            // The null-conditional call tolerates the __Hotfix_OnRandomClick field being unset.
            __Hotfix_OnRandomClick?.Invoke(panel, go);
            UIInput _nameLabel = ClassPrivateTool.GetPrivateField(panel, "_nameLabel", null) as UIInput;
            curName = _nameLabel.value;
            _nameLabel.value = " ";
            HotUserManager.ReqToGetRandomNickName(delegate (string s)
            {
                curName = s;
                _nameLabel.value = s;
            });
        }
    }
}
