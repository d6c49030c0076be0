/*
 * Replaces GuildCreateGroup's Init, OnEnable and OnDisable so the description is either typed
 * freely or picked from a list, depending on HotChatPanel.isOnlySelectChat. In pick mode, the
 * child label DesInputLabel2 is shown and the hidden _desInput holds the chosen entry's key.
 * OnEnable attaches OnClickInput to the label and OnDisable removes it. Clicking the label opens
 * ChooseDesPanel, whose callback writes the key into the input and the text onto the label.
 */
#region

using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
    

[AutoInitAndRelease]
    [ReplaceType(typeof(GuildCreateGroup))]
    public static class HotGuildCreateGroup
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnEnable;

        [ReplaceFunction]
        public static void Init(GuildCreateGroup source)
        {
            __Hotfix_Init.Invoke(source);

            var desInput = ClassPrivateTool.GetPrivateField(source, "_desInput") as UIInput;
            // The child DesInputLabel2 is looked up by name and must exist.
            var desLabel = source.transform.Find("DesInputLabel2").GetComponent<UILabel>();
            if (HotChatPanel.isOnlySelectChat)
            {
                desLabel.gameObject.SetActive(true);
                // Fills in a default entry (empty key, kind 2) so the input has a value even if
                // the player never opens the chooser.
                var data = IntroductionDefined.Instance().GetDes(string.Empty, 2);
                desLabel.text = data.des;
                desInput.value = data.key;
                desInput.gameObject.SetActive(false);
            }
            else
            {
                desInput.gameObject.SetActive(true);
                desLabel.gameObject.SetActive(false);
            }
        }

        [ReplaceFunction]
        private static void OnDisable(GuildCreateGroup source)
        {
            __Hotfix_OnDisable.Invoke(source);
            UIEventListener.Get(source.transform.Find("DesInputLabel2").GetComponent<UILabel>().gameObject).onClick -=
                OnClickInput;
        }

        [ReplaceFunction]
        private static void OnEnable(GuildCreateGroup source)
        {
            __Hotfix_OnEnable.Invoke(source);
            var des = source.transform.Find("DesInputLabel2").GetComponent<UILabel>();
            UIEventListener.Get(des.gameObject).onClick += OnClickInput;
            // The listener's parameter carries this group, so the static OnClickInput can tell
            // which group was clicked.
            UIEventListener.Get(des.gameObject).parameter = source;
        }

        private static void OnClickInput(GameObject go)
        {
            var panel = UIEventListener.Get(go).parameter as GuildCreateGroup;
            var _desInput = ClassPrivateTool.GetPrivateField(panel, "_desInput") as UIInput;
            var _desLabel = panel.transform.Find("DesInputLabel2").GetComponent<UILabel>();
            // The callback captures this group's input and label, writes both, and then hides the
            // chooser.
            var param = OpenChooseDesPanelParm.GetData(2);
            param.chooseCallback = data =>
            {
                _desInput.value = data.key;
                _desLabel.text = data.des;
                UIManager.HideModule("ChooseDesPanel");
            };

            UIManager.ShowModule("ChooseDesPanel", param);
        }
    }
}
