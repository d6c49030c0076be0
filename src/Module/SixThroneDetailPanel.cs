/*
 * Declares a throne detail panel subclass holding three ThroneFormatNewItem slots, kept both as an
 * array and as separate fields.
 */
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
namespace Dalnoro.Module
{
    public class SixThroneDetailPanel : ThroneDetailPanel
    {

        /// <summary>
        /// Array view of the formation slots, alongside the three named fields below.
        /// </summary>
        private ThroneFormatNewItem[] formats;

        private ThroneFormatNewItem format1;
        private ThroneFormatNewItem format2;
        private ThroneFormatNewItem format3;

    }
}
