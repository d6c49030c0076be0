/*
 * Takes over FightSubSceneHandler.Show. A string panelData shows the fight scene directly, and any
 * other value goes to the replaced Show.
 */
using Dalnoro.App.EasyCamera;
using Dalnoro.App.EasyCamera.FightEffect;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightSubSceneHandler))]
    class HotFightSubSceneHandler
    {
        private static wxb.Hotfix __Hotfix_Show;

        [wxb.ReplaceFunction]
        static void Show(FightSubSceneHandler handler, object panelData)
        {

            // With a string, the scene is shown only if it is not yet shown and fightScene exists.
            // ToolBar is opened if inactive, the scene is activated and refreshed, and _isShow is
            // written back. Otherwise nothing happens, and the replaced Show is not called.
            if (panelData is string)
            {
                var _isShow = (bool)ClassPrivateTool.GetPrivateField(handler, "_isShow");
                if (!_isShow)
                {
                    if (handler.fightScene != null)
                    {
                        if (!UIManager.IsModuleActiveInHierarchy("ToolBar"))
                        {
                            UIManager.ShowModule("ToolBar", true);
                        }

                        handler.fightScene.gameObject.SetActive(true);
                        handler.fightScene.RefreshRes();
                        _isShow = true;
                        ClassPrivateTool.SetPrivateField(handler, "_isShow", _isShow);
                        return;
                    }
                }
            }
            else
            {
                __Hotfix_Show.Invoke(handler, panelData);
            }
        }
    }
}
