// Stand-in for NGUI's UITexture: a widget that shows a texture; drawing does nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    private Texture mTexture;
    private Material mMaterial;
    private Shader mShader;
    private Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public Material material
    {
        get { return mMaterial; }
        set { mMaterial = value; }
    }

    public Shader shader
    {
        get { return mShader; }
        set { mShader = value; }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set { mRect = value; }
    }
}
