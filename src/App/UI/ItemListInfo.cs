/*
 * Pairs a list of award definitions with a localized title for display.
 */
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.UI
{
    public class ItemListInfo
    {
        public List<AwardInfoDefinition> list;
        public string title = LangDefined.GetText("奖励列表");
    }
}
