/*
 * Replaces FurnitureType.GetName. It maps the type codes 1 to 7 to their own localized text keys
 * through LangDefined.GetText, and returns the text for the "none" key for any other value.
 */
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.Defined;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    /// <summary>
    /// 家具类型
    /// </summary>
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FurnitureType))]
    class HotFurnitureType
    {
        [ReplaceFunction]
        public static string GetName(int type)
        {
            // Any code outside 1 to 7, such as 0, 8 or a negative number, takes the default
            // branch.
            switch (type)
            {
                case 1:
                    return LangDefined.GetText("墙壁");
                case 2:
                    return LangDefined.GetText("地板");
                case 3:
                    return LangDefined.GetText("窗户");
                case 4:
                    return LangDefined.GetText("床");
                case 5:
                    return LangDefined.GetText("桌椅");
                case 6:
                    return LangDefined.GetText("柜子");
                case 7:
                    return LangDefined.GetText("装饰品");
                default:
                    return LangDefined.GetText("无");
            }
        }
    }
}
