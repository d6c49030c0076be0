/*
 * After the original InitWithParams runs, overwrites the show item's power label with the hero's
 * private _sortPower when that value is non-zero. A zero value leaves the original text in place.
 */
using Dalnoro.App.Property;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainShowItem))]
    internal class HotDeadlyTrainShowItem
    {
        private static wxb.Hotfix __Hotfix_InitWithParams;

        [ReplaceFunction]
        private static void InitWithParams(DeadlyTrainShowItem item)
        {
            __Hotfix_InitWithParams.Invoke(item);

            //基础版上替换为战力计算公式
            try
            {
                if (item.heroInfo != null)
                {
                    // _sortPower is looked up on the UnitInfo type. The unboxing cast throws if
                    // the field is missing, and the catch below absorbs that error.
                    int _sortPower = (int)ClassPrivateTool.GetPrivateField(item.heroInfo , "_sortPower" , typeof(UnitInfo));
                    if (_sortPower != 0)
                    {
                        (ClassPrivateTool.GetPrivateField(item , "_power") as UILabel).text = _sortPower.ToString();
                        
                    }
                }
            }
            catch { }
        }
    }
}
