using System.Reflection;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class TipsTests
    {
        static Vector3 ShowOver(string skin, Vector3 at)
        {
            GameObject target = new GameObject("TipsTarget");
            target.transform.position = at;
            try
            {
                TipsManager.RegisterClick(skin, target, null, null);
                UIEventListener.Get(target).onClick(target);
                return TipsManager.GetTipsSkin(skin).transform.localPosition;
            }
            finally
            {
                TipsManager.UnRegister(target);
                TipsManager.HideTips(skin);
                Object.Destroy(target);
            }
        }

        [Fact]
        public void HotfixTipsSkinIsSetByItsTargetWithinTheScreenByItsSizeThenWhereItAsks()
        {
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);

                // ProfessionDesTipsSkin gives its background's width and no height: the background's 100x100 keeps it on the 1280x720 screen.
                Assert.Equal(new Vector3(590f, -310f, 0f), ShowOver(HotfixUITipsSkinType.ProfessionDesTipsSkin, new Vector3(5000f, -5000f, 0f)));
                Assert.Equal(new Vector3(20f, 30f, 0f), ShowOver(HotfixUITipsSkinType.ProfessionDesTipsSkin, new Vector3(20f, 30f, 0f)));

                // PetSkinTipSkin asks to be centred whatever its target.
                Assert.Equal(Vector3.zero, ShowOver("PetSkinTipSkin", new Vector3(200f, 100f, 0f)));
            }
            finally
            {
                wxb.HotfixLoader.Release();
                loop.OnDestroy();
                GlobalLogic.hotfix = null;
            }
        }
    }
}
