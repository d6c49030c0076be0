/*
 * Maps pet quality bytes 2 to 8 to letter grades and to atlas sprite names. SetQualitySprite can
 * also apply the sprite to a UISprite and then widen or narrow it so it keeps the atlas sprite's
 * proportions at the widget's current height.
 */
namespace Dalnoro.Enums
{
    public class HotNewPetQualityEnum
    {
        public const byte C = 2;
        public const byte B = 3;
        public const byte A = 4;
        public const byte S = 5;
        public const byte SS = 6;
        public const byte SSS = 7;
        public const byte X = 8;
        /// <summary>
        /// Worked example: quality A (4) plus base 40 gives 44, which fills the placeholder to
        /// produce "icon_044".
        /// </summary>
        public static string SpriteName = "icon_0{0}";
        public static byte SpriteNameBase = 40;

        public static void SetQualitySprite(UISprite uISprite, byte quality, bool isChaneSize = true)
        {
            if (uISprite == null) return;
            uISprite.spriteName = GetQualitySpriteByQuality(quality);
            if (isChaneSize)
            {
                // Frees the aspect lock so that the width set below is not tied to the height.
                uISprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                var atlasSprite = uISprite.GetAtlasSprite();
                if (atlasSprite != null)
                    uISprite.width = (int)(atlasSprite.width / (float)atlasSprite.height * uISprite.height);
            }
        }

        public static string GetQualitySpriteByQuality(byte quality)
        {
            return string.Format(SpriteName, SpriteNameBase + quality);
        }

        public static string GetDesPetQuality(byte quality)
        {
            switch (quality)
            {
                case C:
                    return "C";
                case B:
                    return "B";
                case A:
                    return "A";
                case S:
                    return "S";
                case SS:
                    return "SS";
                case SSS:
                    return "SSS";
                case X:
                    return "X";
            }
            // Any quality with no case, including 0, falls back to the top grade text "X".
            return "X";
        }
    }
}
