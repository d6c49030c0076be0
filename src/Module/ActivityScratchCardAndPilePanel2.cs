/*
 * Adds nothing to ActivityScratchCardAndPilePanel and inherits all of its behaviour unchanged.
 */
namespace Dalnoro.Module
{
    public class ActivityScratchCardAndPilePanel2 : ActivityScratchCardAndPilePanel
    {
    }
}
