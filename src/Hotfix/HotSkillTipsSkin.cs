/*
 * Awake runs the base awake, turns on closing by mask click, caches the Bg widget and attaches a
 * HotfixItem running HotSkillTipsSkinExtend on Pos; Init hands its data to that extension.
 */
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(SkillTipsSkin))]
    internal class HotSkillTipsSkin
    {
        [ReplaceFunction]
        static void Awake(SkillTipsSkin source)
        {
            source.CallPrivateMethod("BaseAwake");
            source.maskClickClose = true;
            source.SetPrivateField("_bg", source.transform.Find("Pos/Bg").GetComponent<UIWidget>());
            source.transform.Find("Pos").AddComponent<HotfixItem>().InitWithHotfixName(typeof(HotSkillTipsSkinExtend).Name);
            
        }

        /// <summary>
        /// Needs Awake to have run first, since it fetches the HotfixItem added there; isResume is
        /// not used.
        /// </summary>
        [ReplaceFunction]
        static void Init(SkillTipsSkin source, object obj = null, bool isResume = false)
        {
            (source.transform.Find("Pos").GetComponent<HotfixItem>().panel as HotSkillTipsSkinExtend).Init(obj);
        }
    }
}
