/*
 * Shows a skin through DisplaySkinItem's refresh, then always hides its lock button.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class SkinGetItem : DisplaySkinItem
    {
        public override void RefreshUI()
        {
            base.RefreshUI();
            _lockButton.gameObject.SetActive(false);
        }
    }
}
