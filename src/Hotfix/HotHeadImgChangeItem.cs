/*
 * After the held Awake runs, the item's child Panel gets an addOrder of 2. Any head update,
 * whatever its uint value, only calls RefreshUI.
 */
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 图像设置Item
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeadImgChangeItem))]
    class HotHeadImgChangeItem
    {
        private static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(HeadImgChangeItem source)
        {
            __Hotfix_Awake.Invoke(source);
            source.transform.Find("Panel").GetComponent<UIPanel>().addOrder = 2;
        }

        [ReplaceFunction]
        static void OnHeadUpdate(HeadImgChangeItem source, uint obj)
        {
            ClassPrivateTool.CallpublicMethod(source, "RefreshUI");
        }

    }
}
