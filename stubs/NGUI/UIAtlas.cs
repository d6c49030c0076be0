// Stand-in for NGUI's UIAtlas: the list of sprites a sprite widget can name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (UISpriteData sp in spriteList)
        {
            if (sp.name == name)
            {
                return sp;
            }
        }
        return null;
    }
}
