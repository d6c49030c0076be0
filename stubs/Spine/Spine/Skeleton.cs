// Stand-in for Spine.Skeleton: a posed skeleton with its tint colour and skin.
// Left empty: SetToSetupPose (animation).
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        private Color m_Color = Color.white;
        private Skin m_Skin;

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }

        // Sets the named skin; false when the data has no skin of that name.
        public bool SetSkin(string skinName)
        {
            Skin skin = Data == null ? null : Data.FindSkin(skinName);
            if (skin == null)
            {
                return false;
            }
            m_Skin = skin;
            return true;
        }

        // Bones and slots go back to the setup pose; this stand-in keeps no pose.
        public void SetToSetupPose()
        {
        }

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetColor(Color color)
        {
            m_Color = color;
        }
    }
}
