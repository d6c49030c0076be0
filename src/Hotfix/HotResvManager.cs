/*
 * Hooks two ResvManager methods around the isShopAuto flag. A successful TryStartAutoGroup clears
 * isShopAuto. _LoadAssetParse skips the shop group while that flag is set in the world scene; any
 * other parse clears isShopAutoShow and runs the original.
 */
using System;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Version;
using Dalnoro.App.Scene;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Version.ResvManager))]
    class HotResvManager
    {
        public static bool isShopAuto;

        public static bool isShopAutoShow;

        [ReplaceFunction]
        public static bool TryStartAutoGroup(string path)
        {
            bool result = ResvManager.TryStartAutoGroup(path);
            if (result)
                isShopAuto = false;

            return result;
        }

        [ReplaceFunction]
        static void _LoadAssetParse(GroupInfo groupInfo, bool isSpare = false)
        {
            // All four conditions must hold for the skip; a null groupInfo always reaches the
            // original parse.
            if (groupInfo != null && groupInfo.group == (int)ResvGroup.Shop && isShopAuto && SceneManager.currentType == (int)SceneType.World)
            {
                return;
            }
            isShopAutoShow = false;
            ResvManager._LoadAssetParse(groupInfo, isSpare);
        }
    }
}
