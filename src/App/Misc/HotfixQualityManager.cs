/*
 * Supplies a frame-rate setting: the stored player preference if it is non-zero, otherwise a
 * default picked from the current quality type.
 */
using Dalnoro.App;


namespace Dalnoro.App.Misc
{
    public static class HotfixQualityManager
    {
        public static int frameRate
        {
            get
            {
                int rate = HotfixPlayerPrefsUtil.GetFrameRate();
                // Zero is treated as unset and replaced by a default; for example, qualityType 3
                // gives 2, and qualityType 0 or 5 gives 1.
                if (rate == 0)
                {
                    if (QualityManager.qualityType == 4 || QualityManager.qualityType == 3 || QualityManager.qualityType == 2)
                    {
                        rate = 2;
                    }
                    else
                    {
                        rate = 1;
                    }
                    
                    
                }
                return rate;
            }
        }

    }
}
