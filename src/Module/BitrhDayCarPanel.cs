/*
 * Birthday card panel. On Init it puts the content text of the birthday mail subtype definition
 * into its label and records the card as opened through HotfixPlayerPrefsUtil.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enum;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class BitrhDayCarPanel:IGameHotFixPanelInterface
    {
        public UILabel label;

        public override void Awake()
        {
            maskClickClose = false;
            label = transform.Find("label").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            MailSystemSubtypeDefinition def = MailSystemSubtypeDefined.GetInstance().GetDefinition((uint)HotfixMailSubType.BirthDay);
            label.text = def.content;
            // The opened flag is written every time Init runs, including when the card is shown
            // again.
            HotfixPlayerPrefsUtil.SetBirthdayCardOpen();
        }

        public override void OnClose(GameObject button = null)
        {
            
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

        public override void Start()
        {
            
        }
    }
}
