// Stand-in for the client's RecyclingCenterRenewalPanel: the fallback panel's variant that renews (resets) a hero; its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class RecyclingCenterRenewalPanel : RecyclingCenterFallbackPanel
    {
        public override void Renewal()
        {
            base.Renewal();
        }
    }
}
