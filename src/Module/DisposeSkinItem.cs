/*
 * Renders a skin row like DisplaySkinItem, but always hides the lock button and shows the row
 * unselected.
 */
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class DisposeSkinItem : DisplaySkinItem
    {
        public override void RefreshUI()
        {
            base.RefreshUI();
            _lockButton.gameObject.SetActive(false);
            IsSelect(false);
        }
    }
}
