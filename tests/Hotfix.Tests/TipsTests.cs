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
        // Where the skin registered on a target shows when the target is clicked, and under what name.
        static Vector3 ShowOver(string skin, Vector3 at, out string shown)
        {
            GameObject target = new GameObject("TipsTarget");
            target.transform.position = at;
            shown = null;
            try
            {
                TipsManager.RegisterClick(skin, target, null, null);
                UIEventListener.Get(target).onClick(target);
                GameObject view = TipsManager.GetTipsSkin(skin);
                shown = view.name;
                Assert.True(UIManager.IsModuleView(shown));
                return view.transform.localPosition;
            }
            finally
            {
                TipsManager.UnRegister(target);
                TipsManager.HideTips(shown);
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

                string shown;
                // ProfessionDesTipsSkin gives its background's width and no height: the background's 100x100 keeps it on the 1280x720 screen.
                Assert.Equal(new Vector3(590f, -310f, 0f), ShowOver(HotfixUITipsSkinType.ProfessionDesTipsSkin, new Vector3(5000f, -5000f, 0f), out shown));
                Assert.Equal(new Vector3(20f, 30f, 0f), ShowOver(HotfixUITipsSkinType.ProfessionDesTipsSkin, new Vector3(20f, 30f, 0f), out shown));

                // TitleTipsSkin2 gives its bound's 100x100 padded by 20, and no background: 120x120.
                Assert.Equal(new Vector3(580f, -300f, 0f), ShowOver("TitleTipsSkin2", new Vector3(5000f, -5000f, 0f), out shown));

                // PetSkinTipSkin asks to be centred whatever its target.
                Assert.Equal(Vector3.zero, ShowOver(HotfixUITipsSkinType.PetSkinTipSkin, new Vector3(200f, 100f, 0f), out shown));

                // The client's pet skin is the hot-fix's NewPetTipsSkin, which the hot-fix's GetTipsSkin hands out for it.
                ShowOver("PetTipsSkin", new Vector3(200f, 100f, 0f), out shown);
                Assert.Equal(HotfixUITipsSkinType.NewPetTipsSkin, shown);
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
