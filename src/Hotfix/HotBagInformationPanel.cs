/*
 * Keeps the "ArtifactEnhance" child of the info panel's grid hidden whenever the panel opens.
 * Closing becomes a two-step action: if that child is showing, the first close only hides it and
 * lays out the grid again. The panel itself closes only when the child is already hidden.
 */
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using wxb;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Pet;
using Dalnoro.Util;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(BagInformationPanel))]
    class HotBagInformationPanel
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnClose;

        [ReplaceFunction]
        public new static void Init(BagInformationPanel source, object obj, bool isResume)
        {
            // The child is hidden after the replaced Init runs, so whatever Init set for it does
            // not last.
            __Hotfix_Init.Invoke(source, obj, isResume);
            var _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            var _enhance = _grid.transform.Find("ArtifactEnhance");
            // A missing child is allowed; the grid is laid out either way.
            if (_enhance != null)
            {
                _enhance.gameObject.SetActive(false);
            }
            _grid.Reposition();
        }

        [ReplaceFunction]
        public new static void OnClose(BagInformationPanel source, GameObject button)
        {
            var _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            var _enhance = _grid.transform.Find("ArtifactEnhance");
            if (_enhance != null && _enhance.gameObject.activeSelf){
                _enhance.gameObject.SetActive(false);
                _grid.Reposition();
                // Returning here skips __Hotfix_OnClose, so the panel stays open after this click.
                return;
            } 
            __Hotfix_OnClose.Invoke(source, button);  
        }
    }
}
